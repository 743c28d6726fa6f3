/*
 * Keeps an ordered set of PMImage objects as one group on a Piccolo canvas and mirrors them as
 * children of a PMGroupNode, which draws and lays them out. Adding or removing an image also
 * updates the control's shared path table, where a path maps to one image or to a PMImageList when
 * several images share it. The node lays images out either as a full row-major grid, which it
 * records in imageGrid, or as a centred block of representative images. It paints a graded border
 * and keeps a title label and an optional title bar in the control's decorator layer, scaled by
 * the inverse of the camera's view scale so they hold a fixed on-screen size. Piccolo input events
 * on the node are turned into WinForms event arguments and raised as this group's events.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Event;
using UMD.HCIL.Piccolo.Nodes;
using UMD.HCIL.Piccolo.Util;

namespace Fenrofen.PhotoMesaControl {
    /// <summary>
    /// Summary description for PMGroup.
    /// </summary>
    public partial class PMGroup : IEnumerable {
		/// <summary>
		/// Raised from the node's Piccolo mouse-enter handler with a fresh, empty EventArgs.
		/// </summary>
		public event EventHandler MouseEnter;

		public event EventHandler MouseLeave;
        
		/// <summary>
		/// The arguments carry MouseButtons.None, zero clicks and the canvas position truncated to
		/// int, so handlers cannot tell which button was used.
		/// </summary>
		public event MouseEventHandler Click;

		public event MouseEventHandler DoubleClick;

		/// <summary>
		/// Built from the Piccolo drag data, with AllowedEffect set to All and the current effect
		/// taken from the Piccolo event.
		/// </summary>
		public event DragEventHandler DragEnter;

		public event DragEventHandler DragDrop;

        protected PMControl pmControl;
        /// <summary>
        /// Most geometry members below pass straight through to this node, and it owns the image
        /// nodes that AddImage attaches.
        /// </summary>
        internal PMGroupNode groupNode;
        /// <summary>
        /// Order matters: it decides each image's grid cell and its index, and Sort reorders it.
        /// </summary>
        protected PMImageList children;
        protected string title;
        /// <summary>
        /// Null means the group has no title bar node; setting text creates one.
        /// </summary>
        protected string titleBar;
        /// <summary>
        /// Width is the column count and Height the row count; both grid layout and
        /// GetImageAtPosition read it.
        /// </summary>
        protected Size gridSize;
        protected bool selected;
        /// <summary>
        /// Shared by every border ring: Paint rewrites its colour before each rectangle.
        /// </summary>
        protected Pen pen;
        /// <summary>
        /// Number of border rings drawn, and the length of both ring colour arrays.
        /// </summary>
        protected int penWidth;
        /// <summary>
        /// Indexed [row, col]; it stays null until the first full grid layout runs, and cells past
        /// the last image stay null.
        /// </summary>
        protected PMImage[,] imageGrid;
        protected IComparer comparer;
        protected bool showRepImages;
        protected Color groupColor;
        protected Color groupSelectedColor;
        /// <summary>
        /// Windows Forms controls hosted on the canvas over the title bar; null until the first one
        /// is added.
        /// </summary>
        protected ArrayList titleBarControls;
		
		public PMGroup(PMControl pmControl, string title) {
			this.pmControl = pmControl;
			this.title = title;

			titleBar = null;
			selected = false;

			imageGrid = null;
			comparer = null;

			showRepImages = false;

		    titleBarControls = null;

            groupColor = Constants.GROUP_COLOR;
            groupSelectedColor = Constants.GROUP_SELECTED_COLOR;

            // A zero-width GDI+ pen draws a one-pixel line at any transform, so each border ring
            // stays one screen pixel wide.
            pen = new Pen(Color.Red, 0);
            penWidth = Constants.GROUP_PEN_WIDTH;

            // Must come after title, titleBar, penWidth and both colours are set, because the
            // node's constructor reads all of them to build its label, title bar and ring colours.
            groupNode = new PMGroupNode(this);
            children = new PMImageList();
		}

        /// <summary>
        /// Returns null instead of throwing when the index is out of range.
        /// </summary>
        public PMImage this[int index] {
            get {
                if (index >= 0 && index < children.Count) {
                    return (PMImage) children[index];
                }
                else {
                    return null;
                }
            }
        }
        
        public IEnumerator GetEnumerator() {
			return children.GetEnumerator();
		}

        /// <summary>
        /// Removes the title label and title bar from the decorator layer, unhooks the title bar's
        /// canvas handler and takes the hosted controls off the canvas; image nodes are left
        /// attached.
        /// </summary>
        public void Dispose() {
            groupNode.Dispose();
            if (titleBarControls != null) {
                foreach (Control control in titleBarControls) {
                    pmControl.Canvas.Controls.Remove(control);
                }
                titleBarControls.Clear();
                titleBarControls = null;
            }
        }

        public IComparer Comparer {
            get {
                return comparer;
            }
            set {
                this.comparer = value;
            }
        }
        
        /// <summary>
        /// Reorders with the current comparer, then lays the group out again without animation so
        /// positions follow the new order.
        /// </summary>
        public void Sort() {
            children.Sort(comparer);
            DoLayoutChildren();
        }

        public int Count {
            get {
                return children.Count;
            }
        }

        /// <summary>
        /// Linear scan by reference equality in enumeration order; returns -1 when the image is
        /// absent.
        /// </summary>
        public int IndexOf(PMImage imageToFind) {
            int count = 0;
            foreach (PMImage image in this) {
                if (image == imageToFind) {
                    return count;
                }
                count++;
            }
            return -1;
        }

        public bool Contains(PMImage imageToFind) {
            if (IndexOf(imageToFind) != -1) {
                return true;
            }
            return false;
        }
        
		public void SelectAllImages() {
			foreach (PMImage image in this) {
				image.Selected = true;
			}
		}

        /// <summary>
        /// Rows are checked against gridSize.Height and columns against gridSize.Width; for 5
        /// images in a 3-by-2 grid, (1, 2) is in range but returns null.
        /// </summary>
        public PMImage GetImageAtPosition(int row, int col) {
            if (imageGrid == null) {
                return null;
            }
            else if (row >= 0 && row < gridSize.Height && col >= 0 && col < gridSize.Width) {
				return imageGrid[row, col];
			}
			else {
				return null;
			}
		}
        
        /// <summary>
        /// Invalid images are ignored without error. Path table entries grow in steps: the first
        /// image for path p is stored directly, the second turns the entry into a list of both, and
        /// later ones are appended.
        /// </summary>
        public void AddImage(PMImage image) {
            if (!image.Valid) return;

			children.Add(image);
			groupNode.AddChild(image.imageNode);

            Hashtable pathTable = pmControl.PathTable;
            object obj = pathTable[image.Path];
            if (obj == null) {
                pathTable.Add(image.Path, image);
            }
            else if (obj is PMImage) {
                PMImageList pmImageList = new PMImageList();
                pmImageList.Add(obj as PMImage);
                pmImageList.Add(image);
                pathTable[image.Path] = pmImageList;
            }
            else {
                PMImageList pmImageList = obj as PMImageList;
                pmImageList.Add(image);
            }

            // Thumbnail levels are recomputed right away unless the control is holding back
            // updates.
            image.ImageAdded();
            if (!pmControl.UpdateDelayed) {
                pmControl.thumbnailManager.UpdateThumbLevels();
            }
		}

        /// <summary>
        /// Deselects first, then undoes the path table entry: a single image entry is removed,
        /// while a list loses this image and collapses back to a single image once only one is
        /// left.
        /// </summary>
        public void RemoveImage(PMImage image) {
            image.Selected = false;

            children.Remove(image);
			groupNode.RemoveChild(image.imageNode);

            Hashtable pathTable = pmControl.PathTable;
            object obj = pathTable[image.Path];
            if (obj != null) {
                if (obj is PMImage) {
                    pathTable.Remove(image.Path);
                }
                else {
                    PMImageList pmImageList = obj as PMImageList;
                    pmImageList.Remove(image);
                    if (pmImageList.Count == 1) {
                        pathTable[image.Path] = pmImageList[0];
                    }
                }
            }

            // High-resolution images are unloaded before the image is told it was removed.
            pmControl.ThumbnailManager.UnloadHiresImages();
            image.ImageRemoved();            
        }

        public Color GroupColor {
            get {
                return groupColor;
            }
            // The ring colour tables are rebuilt and repainted only when the colour actually
            // changes.
            set {
                if (groupColor != value) {
                    groupColor = value;
                    groupNode.UpdateGroupColors();
                }
            }
        }

        public Color GroupSelectedColor {
            get {
                return groupSelectedColor;
            }
            set {
                if (groupSelectedColor != value) {
                    groupSelectedColor = value;
					groupNode.UpdateGroupColors();
                }
            }
        }
        
        public string Title {
            get {
                return title;
            }
            // A null title removes the label; see the node's UpdateTitle.
            set {
                title = value;
                groupNode.UpdateTitle();          
            }
        }
        
        public string TitleBar {
            get {
                return titleBar;
            }
            set {
                titleBar = value;
                groupNode.UpdateTitleBar();
            }
        }
        
        /// <summary>
        /// Creates the list lazily, puts the control on the canvas and lays out the title bar so
        /// the new control is positioned next to the others.
        /// </summary>
        public void AddTitleBarControl(Control control) {
            if (titleBarControls == null) {
                titleBarControls = new ArrayList();
            }
            titleBarControls.Add(control);
            pmControl.Canvas.Controls.Add(control);
            LayoutTitleBar();
        }
        
        /// <summary>
        /// The title bar is laid out again even when no controls were ever added.
        /// </summary>
        public void RemoveTitleBarControl(Control control) {
            if (titleBarControls != null) {
                titleBarControls.Remove(control);
                pmControl.Canvas.Controls.Remove(control);
            }
            LayoutTitleBar();
        }

        /// <summary>
        /// The tag is stored on the node rather than in a field of the group.
        /// </summary>
        public object Tag {
            get {
                return groupNode.Tag;
            }
            set {
                groupNode.Tag = value;
            }
        }

        public bool ShowRepImages {
			get {
				return showRepImages;
			}
			// In column layout style the flag falls back to false, yet the group is still laid out
			// again with animation.
			set {
				if (value != showRepImages) {
					showRepImages = value;
                    if (pmControl.LayoutStyle == PMControl.LayoutStyles.Column) {
                        showRepImages = false;
                    }
					DoLayoutChildren(true);
				}
			}
		}
        
        internal PMGroupNode GroupNode {
            get {
                return groupNode;
            }
        }
        
        internal void DoLayoutChildren() {
			DoLayoutChildren(false);
		}

        /// <summary>
        /// Both overloads hand the layout to the node; the parameterless one does not animate.
        /// </summary>
        internal void DoLayoutChildren(bool animate) {
            groupNode.DoLayoutChildren(animate);
        }
        
        internal void LayoutTitle() {
            groupNode.LayoutTitle();
        }
        
        internal void LayoutTitleBar() {
            groupNode.LayoutTitleBar();
        }
        
        internal Size GridSize {
            get {
                return gridSize;
            }
            set {
                gridSize = value;
            }
        }
        
        internal bool Selected {
            get {
                return selected;
            }
            // A change updates label colour and truncation and the title bar, then repaints the
            // border in the matching colours.
            set {
                if (selected != value) {
					selected = value;
                    groupNode.UpdateSelected();
					groupNode.InvalidatePaint();
                }
            }
        }
        
		internal RectangleF Bounds {
			get {
                return groupNode.Bounds;
			}
			set {
                groupNode.Bounds = value;
			}
		}
        
		internal void SetBounds(float x, float y, float width, float height) {
			groupNode.SetBounds(x, y, width, height);
		}

		internal RectangleF GlobalFullBounds {
			get {
				return groupNode.GlobalFullBounds;
			}
		}

		internal float X {
			get {
				return groupNode.X;
			}
		}

		internal float Y {
			get {
				return groupNode.Y;
			}
		}
        
		internal float Width {
			get {
				return groupNode.Width;
			}
		}

		internal float Height {
			get {
				return groupNode.Height;
			}
		}
        
		/// <summary>
		/// Each On method raises its event only when someone has subscribed.
		/// </summary>
		protected void OnMouseEnter(EventArgs e) {
			if (MouseEnter != null) {
				MouseEnter(this, e);
			}
		}

		protected void OnMouseLeave(EventArgs e) {
			if (MouseLeave != null) {
				MouseLeave(this, e);
			}
		}

		protected void OnClick(MouseEventArgs e) {
            if (Click != null) {
                Click(this, e);
            }
        }

        protected void OnDoubleClick(MouseEventArgs e) {
            if (DoubleClick != null) {
                DoubleClick(this, e);
            }
        }

        protected void OnDragEnter(DragEventArgs e) {
            if (DragEnter != null) {
                DragEnter(this, e);
            }
        }

        protected void OnDragDrop(DragEventArgs e) {
            if (DragDrop != null) {
                DragDrop(this, e);
            }
        }

		/// <summary>
		/// Title label that draws nothing while the control is navigating.
		/// </summary>
		internal class PLabel : PText {
            protected PMControl pmControl;

            internal PLabel(PMControl pmControl) {
                this.pmControl = pmControl;
            }

            protected override void Paint(PPaintContext paintContext) {
                if (!pmControl.Navigating) {
                    base.Paint(paintContext);
                }
            }
		}

		internal partial class PMGroupNode : UMD.HCIL.Piccolo.PNode {
			protected PMGroup pmGroup;
            
            /// <summary>
            /// Lives in the control's decorator layer rather than under this node, and is created
            /// and dropped as the title turns non-null or null.
            /// </summary>
            protected PLabel titleNode;
            protected PTitleBarNode titleBarNode;

            protected float renderedPenWidth;
            protected float prevRenderedPenWidth;
            /// <summary>
            /// One colour per border ring; index 0 is the outermost ring.
            /// </summary>
            protected Color[] penColors;
            protected Color[] selectedPenColors;

            protected int borderColor1 = Color.FromArgb(70, 100, 100, 100).ToArgb();
            protected int borderColor2 = Color.FromArgb(0, 0, 0, 0).ToArgb();
            
			/// <summary>
			/// Pairs a node with a bounds rectangle.
			/// </summary>
			protected struct NodeBounds {
				private UMD.HCIL.Piccolo.PNode node;
				private RectangleF bounds;

				internal NodeBounds(UMD.HCIL.Piccolo.PNode node, RectangleF bounds) {
					this.node = node;
					this.bounds = bounds;
				}

				internal UMD.HCIL.Piccolo.PNode Node {
					get {
						return node;
					}
				}

				internal RectangleF Bounds {
					get {
						return bounds;
					}
				}
			}

            /// <summary>
            /// The label and title bar are set up before the colour arrays, which are sized to
            /// penWidth before UpdateGroupColors fills them.
            /// </summary>
            internal PMGroupNode(PMGroup pmGroup) {
                this.pmGroup = pmGroup;
                this.renderedPenWidth = pmGroup.penWidth;
				this.prevRenderedPenWidth = 0;
                UpdateTitle();
                UpdateTitleBar();

                penColors = new Color[pmGroup.penWidth];
                selectedPenColors = new Color[pmGroup.penWidth];
                UpdateGroupColors();
            }

            /// <summary>
            /// For each ring, interp runs from 0 at ring 0 to 1 at the last ring, and each channel
            /// is interpolated between the group colour and 255; with penWidth 3 the values are 0,
            /// 0.5 and 1, so the border grades from the group colour toward white going inward.
            /// </summary>
            internal void UpdateGroupColors() {
                for (int i = 0; i < pmGroup.penWidth; i++) {
                    float interp = (float) i / (pmGroup.penWidth - 1);

                    Color color = pmGroup.GroupColor;
                    int r = (int) Util.Lerp(interp, color.R, 255);
                    int g = (int) Util.Lerp(interp, color.G, 255);
                    int b = (int) Util.Lerp(interp, color.B, 255);
                    penColors[i] = Color.FromArgb(r, g, b);
                    
                    color = pmGroup.GroupSelectedColor;
                    r = (int) Util.Lerp(interp, color.R, 255);
                    g = (int) Util.Lerp(interp, color.G, 255);
                    b = (int) Util.Lerp(interp, color.B, 255);
                    selectedPenColors[i] = Color.FromArgb(r, g, b);
                }
                InvalidatePaint();
            }

			public override void OnMouseEnter(PInputEventArgs e) {
				base.OnMouseEnter(e);
				pmGroup.OnMouseEnter(new EventArgs());
			}

			public override void OnMouseLeave(PInputEventArgs e) {
				base.OnMouseLeave(e);
				pmGroup.OnMouseLeave(new EventArgs());
			}

			/// <summary>
			/// The button is reported as None with zero clicks; only the canvas position, truncated
			/// to int, is passed on.
			/// </summary>
			public override void OnClick(PInputEventArgs e) {
				base.OnClick(e);
				MouseEventArgs me = new MouseEventArgs(MouseButtons.None, 0, 
                    (int)e.CanvasPosition.X, (int)e.CanvasPosition.Y, 0);
				pmGroup.OnClick(me);
			}

			public override void OnDoubleClick(PInputEventArgs e) {
				base.OnDoubleClick(e);
				MouseEventArgs me = new MouseEventArgs(MouseButtons.None, 0, 
					(int)e.CanvasPosition.X, (int)e.CanvasPosition.Y, 0);
				pmGroup.OnDoubleClick(me);
			}

			public override void OnDragEnter(PInputEventArgs e) {
				base.OnDragEnter(e);
				DragEventArgs de = new DragEventArgs(e.DragDropData, e.DragDropKeyState, 
                    (int)e.CanvasPosition.X, (int)e.CanvasPosition.Y, DragDropEffects.All, e.DragDropEffect);
				pmGroup.OnDragEnter(de);
			}
            
			public override void OnDragDrop(PInputEventArgs e) {
				base.OnDragDrop(e);
				DragEventArgs de = new DragEventArgs(e.DragDropData, e.DragDropKeyState, 
                    (int)e.CanvasPosition.X, (int)e.CanvasPosition.Y, DragDropEffects.All, e.DragDropEffect);
				pmGroup.OnDragDrop(de);
			}

            /// <summary>
            /// The title bar's own Dispose runs first so it unhooks from the canvas event before it
            /// is detached.
            /// </summary>
            internal void Dispose() {
                if (titleNode != null) {
                    titleNode.RemoveFromParent();
                    titleNode = null;
                }
                if (titleBarNode != null) {
                    titleBarNode.Dispose();
                    titleBarNode.RemoveFromParent();
                    titleBarNode = null;
                }
            }

			internal PMGroup PMGroup {
				get {
					return pmGroup;
				}
			}
            
			/// <summary>
			/// The label is laid out again because truncation depends on selection; a selected
			/// group shows its full title and its label is raised above other nodes.
			/// </summary>
			internal void UpdateSelected() {
                if (titleNode != null) {
                    LayoutTitle();
                    if (pmGroup.Selected) {
                        titleNode.Brush = new SolidBrush(pmGroup.pmControl.GroupLabelSelectedColor);
                        titleNode.MoveToFront();
                    }
                    else {
                        titleNode.Brush = new SolidBrush(pmGroup.pmControl.GroupLabelColor);
                    }
                }
                if (titleBarNode != null) {
                    LayoutTitleBar();
                }
            }
            
            internal void UpdateTitle() {
                // Setting a null title detaches the node and drops it, so a later non-null title
                // makes a new one in the decorator layer.
                if (pmGroup.Title == null) {
                    if (titleNode != null) {
                        titleNode.RemoveFromParent();
                        titleNode = null;
                    }
                }
                else {
                    if (titleNode == null) {
						titleNode = new PLabel(pmGroup.pmControl);
                        titleNode.Brush = new SolidBrush(pmGroup.pmControl.GroupLabelColor);
                        titleNode.Font = pmGroup.pmControl.ImageLabelFont;
                        titleNode.Pickable = false;
                        pmGroup.pmControl.DecoratorLayer.AddChild(titleNode);
                    }
                    LayoutTitle();
                }
                if (titleNode != null) {
                    titleNode.InvalidatePaint();
                }
            }
            
            /// <summary>
            /// Nothing happens while the view scale is NaN. The label is scaled by the inverse of
            /// the view scale to keep a fixed screen size; an unselected title wider than the group
            /// is cut, e.g. a 30-character title at scaled width 150 in a 100-wide group keeps
            /// int(30 × 0.667 − 3) = 17 characters. The label is centred horizontally with its
            /// bottom on the group's bottom edge, in the label's unscaled coordinates.
            /// </summary>
            internal void LayoutTitle() {
				if (!float.IsNaN(pmGroup.pmControl.Canvas.Camera.ViewScale) && titleNode != null) {
					titleNode.Text = pmGroup.Title;
                    titleNode.Scale = 1 / pmGroup.pmControl.Canvas.Camera.ViewScale;
				    if (!pmGroup.selected && titleNode.Width * titleNode.Scale > this.Width) {
						float fraction = this.Width / (titleNode.Width * titleNode.Scale);
                        int length = Math.Max(0, (int)(titleNode.Text.Length * fraction - 3));
						titleNode.Text = pmGroup.title.Substring(0, length);
					}
					titleNode.X = (this.X + 0.5f * this.Width) / titleNode.Scale - titleNode.Width / 2f;
                    titleNode.Y = (this.Y + this.Height) / titleNode.Scale - titleNode.Height;
                }
            }
            
            /// <summary>
            /// Mirrors UpdateTitle: a null title bar disposes and detaches the node, and non-null
            /// text creates it in the decorator layer if needed.
            /// </summary>
            internal void UpdateTitleBar() {
                if (pmGroup.TitleBar == null) {
                    if (titleBarNode != null) {
                        titleBarNode.Dispose();
                        titleBarNode.RemoveFromParent();
                        titleBarNode = null;
                    }
                }
                else {
                    if (titleBarNode == null) {
                        titleBarNode = new PTitleBarNode(this);
                        pmGroup.pmControl.DecoratorLayer.AddChild(titleBarNode);
                    }
                    titleBarNode.Text = pmGroup.TitleBar;
                    LayoutTitleBar();
                }
                if (titleBarNode != null) {
                    titleBarNode.InvalidatePaint();
                }
            }
            
            /// <summary>
            /// The bar sits on the group's top edge and spans its full width.
            /// </summary>
            internal void LayoutTitleBar() {
				if (!float.IsNaN(pmGroup.pmControl.Canvas.Camera.ViewScale) && titleBarNode != null) {
					titleBarNode.X = this.X;
					titleBarNode.Y = this.Y;
					titleBarNode.Width = this.Width;
                    // LayoutChildren replaces this with the height divided by the view scale, so
                    // the bar keeps a fixed on-screen height.
                    titleBarNode.Height = Constants.FLICKR_HEIGHT;
                    titleBarNode.LayoutChildren();
                }
            }

            internal void DoLayoutChildren() {
                DoLayoutChildren(false);
            }

			/// <summary>
			/// Shows only images flagged as representative and hides the rest; if none are flagged,
			/// the first ceil(Count × FRACTION_REP_IMAGES) images in list order are shown instead.
			/// </summary>
			internal void LayoutRepresentativeChildren() {
				PMControl pmControl = pmGroup.pmControl;
				ArrayList repImages = new ArrayList();

				foreach (PMImage pmImage in pmGroup) {
					if (pmImage.RepresentativeImage) {
						pmImage.Visible = true;
						repImages.Add(pmImage);
					}
					else {
						pmImage.Visible = false;
					}
				}

				if (repImages.Count == 0) {
					int count = 0;
					int max = (int)Math.Ceiling(pmGroup.Count * Constants.FRACTION_REP_IMAGES);
					foreach (PMImage pmImage in pmGroup) {
						pmImage.Visible = true;
						repImages.Add(pmImage);
						count++;
						if (count == max) {
							break;
						}
					}
				}

				int imageCount = repImages.Count;
				int groupSpace = pmControl.SpaceBetweenGroups / 3;
				// Spacing is a fraction of the nominal representative width rather than of the
				// group size.
				float imageSpace = Constants.REPRESENTATIVE_IMAGE_WIDTH * pmControl.SpaceBetweenImages / 3;
				// The group's inner width-to-height ratio is divided by the image aspect ratio, so
				// that rows ≈ sqrt(n / aspect): 12 images with aspect 3 give 2 rows and 6 columns.
				float aspect = (Width - groupSpace) / (Height - groupSpace) / pmControl.ImageAspectRatio;
				int rows = (int)Math.Max(1, Math.Round(Math.Sqrt(imageCount / aspect)));
				// Rows are clamped to between 1 and the image count, and columns are rounded up so
				// every image gets a cell.
				if (rows > imageCount) {
					rows = imageCount;
				}
				int cols = (int)Math.Ceiling((double)imageCount / rows);

				// Find scale of rep images within group viewport
				float w = Constants.REPRESENTATIVE_IMAGE_WIDTH;
				float h = w / pmControl.ImageAspectRatio;
				float repScale = 1;
				// The nominal cell shrinks uniformly until all columns fit the inner width and all
				// rows fit the inner height; it is never enlarged above its nominal size.
				if (w * cols > Width - groupSpace) {
					repScale = (Width - groupSpace) / (w * cols);
				}
				if (h * rows > Height - groupSpace) {
					float heightScale = (Height - groupSpace) / (h * rows);
					if (heightScale < repScale) {
						repScale = heightScale;
					}
				}
				w *= repScale;
				h *= repScale;
                
				int col = 0, row = 0;
				float imageWidthPlusSpace, imageHeightPlusSpace, repWidth, repHeight, x, y;
				foreach (PMImage pmImage in repImages) {
					imageWidthPlusSpace = pmImage.Width + imageSpace;
					imageHeightPlusSpace = pmImage.Height + imageSpace;
					repWidth = w / imageWidthPlusSpace;
					repHeight = h / imageHeightPlusSpace;
					repScale = Math.Min(repWidth, repHeight);

					// The whole block is centred in the group, and each image is inset by half the
					// group and image spacing inside its cell.
					x = this.Bounds.X + 0.5f * (Width - w * cols - groupSpace) + w * col + 0.5f * (groupSpace + imageSpace);
					y = this.Bounds.Y + 0.5f * (Height - h * rows - groupSpace) + h * row + 0.5f * (groupSpace + imageSpace);
					pmImage.Bounds = new RectangleF(x, y,  w - imageSpace, h - imageSpace);

					col++;
					if (col >= cols) {
						col = 0;
						row++;
					}
				}
			}

            /// <summary>
            /// Cell size is the group size minus the spacing, divided by the grid dimensions.
            /// Images fill the grid row by row, and imageGrid is rebuilt on each call, so gridSize
            /// must hold at least Count cells. With a 3-by-2 grid and 5 images the cells used are
            /// (0,0), (1,0), (2,0), (0,1) and (1,1).
            /// </summary>
            internal void LayoutAllChildren() {
                PMControl pmControl = pmGroup.pmControl;
                int space = pmControl.SpaceBetweenGroups;

                float cellWidth = (Width - space) / pmGroup.gridSize.Width;
                float cellHeight = (Height - space) / pmGroup.gridSize.Height;
                // Image spacing scales with the cell width.
                float imageSpace = cellWidth * pmControl.SpaceBetweenImages; 

                pmGroup.imageGrid = new PMImage[pmGroup.gridSize.Height, pmGroup.gridSize.Width];
                
                int col = 0, row = 0;
                float imageWidthPlusSpace, imageHeightPlusSpace, scaledWidth, scaledHeight, x, y;
				foreach (PMImage pmImage in pmGroup) {
                    imageWidthPlusSpace = pmImage.Width + imageSpace;
                    imageHeightPlusSpace = pmImage.Height + imageSpace;
                    scaledWidth = cellWidth / imageWidthPlusSpace;
                    scaledHeight = cellHeight / imageHeightPlusSpace;
                    Math.Min(scaledWidth, scaledHeight);
					
					pmImage.Visible = true;
					x = this.Bounds.X + cellWidth * col + 0.5f * (space + imageSpace);
					y = this.Bounds.Y + cellHeight * row + 0.5f * (space + imageSpace);
					pmImage.Bounds = new RectangleF(x, y,  cellWidth - imageSpace, cellHeight - imageSpace);
					// GridPosition stores (col, row) as X and Y, while imageGrid is indexed [row,
					// col].
					pmImage.GridPosition = new System.Drawing.Point(col, row);
					pmGroup.imageGrid[row, col] = pmImage;

                    col++;
                    if (col >= pmGroup.gridSize.Width) {
                        col = 0;
                        row++;
                    }
                }
            }
            
            /// <summary>
            /// The title and title bar are laid out on every bounds change so they follow the
            /// group; the base result tells whether the bounds changed.
            /// </summary>
            public override bool SetBounds(float x, float y, float width, float height) {
                bool changed = base.SetBounds(x, y, width, height);
                LayoutTitle();
                LayoutTitleBar();
                return changed;
			}
            
            /// <summary>
            /// Draws penWidth nested rectangles, each inset by i device pixels (i divided by the
            /// paint scale in local units); at scale 2 with three rings the offsets are 0, 0.5 and
            /// 1 local units, which is 0, 1 and 2 screen pixels.
            /// </summary>
            protected override void Paint(PPaintContext paintContext) {
                PMControl pmControl = pmGroup.pmControl;
                Graphics g = paintContext.Graphics;
                
                float units = pmGroup.penWidth / paintContext.Scale;
                float halfUnits = units / 2;
                float px = Bounds.X;
                float py = Bounds.Y;
                float pw = Bounds.Width;
                float ph = Bounds.Height;

				float offset;
                for (int i = 0; i < pmGroup.penWidth; i++) {
                    offset = i / paintContext.Scale;
					if (pmGroup.selected) {
                        pmGroup.pen.Color = selectedPenColors[i];
                    }
                    else {
                        pmGroup.pen.Color = penColors[i];
                    }
                    g.DrawRectangle(pmGroup.pen, px + offset, py + offset, pw - 2 * offset, ph - 2 * offset);
                }
            }
        }

		/// <summary>
		/// Title bar drawn as a vertical gradient strip with centred text, with the group's hosted
		/// controls placed along it in screen pixels. It reads layout state from the owning group
		/// node and listens to the canvas for the end of interaction.
		/// </summary>
		internal class PTitleBarNode : UMD.HCIL.Piccolo.PNode {
            private PMGroupNode groupNode;
            private PText text;
            private Color color;
            private Color colorSelected;
            private Brush brush;
            private Brush brushSelected;
            
            public PTitleBarNode(PMGroupNode groupNode) {
                this.groupNode = groupNode;
                this.text = null;
                this.color = Constants.FLICKR_PINK;
                this.colorSelected = Constants.FLICKR_BLUE;
                // The group's existing hosted controls are put back on the canvas when a bar is
                // created.
                if (groupNode.PMGroup.titleBarControls != null) {
                    foreach (System.Windows.Forms.Control control in groupNode.PMGroup.titleBarControls) {
                        groupNode.PMGroup.pmControl.Canvas.Controls.Add(control);
                    }
                }
                // Unsubscribed only in Dispose, so every bar must be disposed before it is
                // dropped.
                groupNode.PMGroup.pmControl.Canvas.InteractingChanged += new PPropertyEventHandler(Canvas_InteractingChanged);
            }
            
            public string Text {
                get {
                    if (text == null) {
                        return null;
                    }
                    else {
                        return text.Text;
                    }
                }
                // The text child is created on first use: a white background, non-pickable, and a
                // width that follows its text.
                set {
                    if (text == null) {
                        text = new PText();
                        text.Font = groupNode.PMGroup.pmControl.ImageLabelFont;
                        text.Brush = new SolidBrush(Color.White);
                        text.TextBrush = new SolidBrush(color);
                        text.Pickable = false;
                        text.ConstrainHeightToTextHeight = false;
                        text.ConstrainWidthToTextWidth = true;
                        AddChild(text);
                    }
                    text.Text = value;
                    LayoutChildren();
                }
            }

            public override void LayoutChildren() {
                // Dividing by the view scale keeps the bar at a fixed on-screen height.
                Height = Constants.FLICKR_HEIGHT / groupNode.PMGroup.pmControl.Canvas.Camera.ViewScale;
                if (text != null) {
                    text.Height = Constants.FLICKR_HEIGHT;
                    text.Scale = 1 / groupNode.PMGroup.pmControl.Canvas.Camera.ViewScale;
					// Text is scaled inversely to the view, centred horizontally and aligned with
					// the bar's top edge, in its own unscaled coordinates.
					text.X = (X + 0.5f * Width) / text.Scale - text.Width / 2f;
                    text.Y = Y / text.Scale;
                    // The text takes the colour opposite to the background gradient, so a selected
                    // bar shows color text on the colorSelected gradient and an unselected one the
                    // reverse.
                    text.TextBrush = new SolidBrush(groupNode.PMGroup.selected ? color : colorSelected);
                    // The gradient brushes are fixed in absolute coordinates, so they are rebuilt
                    // on each layout to follow the bar's position and height.
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush(
                        new PointF(X, Y),
                        new PointF(X, Y + Height), 
                        color, Color.White);
                    brushSelected = new System.Drawing.Drawing2D.LinearGradientBrush(
                        new PointF(X, Y),
                        new PointF(X, Y + Height), 
                        colorSelected, Color.White);
                }
                if (groupNode.PMGroup.titleBarControls != null) {
                    // The bar's view-space corner is converted to camera-local pixels, and
                    // controls are laid left to right from there with a 2-pixel gap.
                    PointF loc = groupNode.PMGroup.pmControl.Canvas.Camera.ViewToLocal(new PointF(X, Y));
                    int x = (int) loc.X;
                    int y = (int) loc.Y;
                    foreach (System.Windows.Forms.Control control in groupNode.PMGroup.titleBarControls) {
                        control.Left = x;
                        control.Top = y;
                        control.Height = Constants.FLICKR_HEIGHT;
                        x += control.Width + 2;
                    }
                }
            }
            
            /// <summary>
            /// Replaces Piccolo's full paint: while the control is navigating or interacting,
            /// hosted controls are hidden and child text is skipped, leaving only the background;
            /// otherwise controls are shown and children are painted.
            /// </summary>
            public override void FullPaint(PPaintContext paintContext) {
                if (Visible && FullIntersects(paintContext.LocalClip)) {
                    paintContext.PushMatrix(MatrixReference);
                    if (!Occluded) {
                        Paint(paintContext);
                    }
                    if (groupNode.PMGroup.pmControl.Navigating || groupNode.PMGroup.pmControl.Interacting) {
                        if (groupNode.PMGroup.titleBarControls != null) {
                            foreach (System.Windows.Forms.Control control in groupNode.PMGroup.titleBarControls) {
                                control.Visible = false;
                            }
                        }
                    }
                    else {
                        if (groupNode.PMGroup.titleBarControls != null) {
                            foreach (System.Windows.Forms.Control control in groupNode.PMGroup.titleBarControls) {
                                control.Visible = true;
                            }
                        }
                        int childrenCount = ChildrenCount;
                        for (int i = 0; i < childrenCount; i++) {
                            ChildrenReference[i].FullPaint(paintContext);
                        }
                    }
                    PaintAfterChildren(paintContext);
                    paintContext.PopMatrix();
                }
            }
            
            protected override void Paint(PPaintContext paintContext) {
                Graphics g = paintContext.Graphics;
                Brush brush = groupNode.PMGroup.selected ? this.brushSelected : this.brush;
                g.FillRectangle(brush, this.Bounds);
            }

            /// <summary>
            /// When interaction ends, the bar is laid out again so the text and controls match the
            /// final camera view.
            /// </summary>
            private void Canvas_InteractingChanged(object sender, PPropertyEventArgs e) {
                if (e.NewValue is bool && !(bool)e.NewValue) {
                    LayoutChildren();
                }
            }

            internal void Dispose() {
                // Delegate equality compares target and method, so a new delegate instance removes
                // the one added in the constructor.
                groupNode.PMGroup.pmControl.Canvas.InteractingChanged -= new PPropertyEventHandler(Canvas_InteractingChanged);
            }
        }
    }
}
