using System;
using System.Collections;
using System.Drawing;

namespace Fenrofen.PhotoMesaControl {
    public partial class PMGroup {
        internal partial class PMGroupNode {
            /// <summary>
            /// Lays out the group's images: only the representative ones while the group shows
            /// representative images, otherwise all of them in the grid. With animate, each image
            /// that was already placed moves from its old bounds to its new ones over
            /// ANIMATION_TIME instead of jumping there. While the control delays updates nothing
            /// is laid out, since the group may have no bounds or grid yet; EndUpdate lays out
            /// every group once.
            /// </summary>
            internal void DoLayoutChildren(bool animate) {
                if (pmGroup.pmControl.UpdateDelayed) {
                    return;
                }

                ArrayList oldBounds = new ArrayList();
                if (animate) {
                    foreach (PMImage pmImage in pmGroup) {
                        oldBounds.Add(new NodeBounds(pmImage.imageNode, pmImage.Bounds));
                    }
                }

                if (pmGroup.showRepImages) {
                    LayoutRepresentativeChildren();
                }
                else {
                    LayoutAllChildren();
                }

                foreach (NodeBounds old in oldBounds) {
                    RectangleF newBounds = old.Node.Bounds;
                    if (!old.Bounds.IsEmpty && !newBounds.Equals(old.Bounds)) {
                        old.Node.Bounds = old.Bounds;
                        old.Node.AnimateToBounds(newBounds.X, newBounds.Y, newBounds.Width, newBounds.Height, Constants.ANIMATION_TIME);
                    }
                }
            }
        }
    }
}
