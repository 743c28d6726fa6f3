using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Nodes;
using UMD.HCIL.Piccolo.Util;
using UMD.HCIL.Piccolo.Event;
using UMD.HCIL.PiccoloX.Nodes;
using UMD.HCIL.PiccoloX.Util;

namespace Fenrofen.PhotoMesaControl
{
	/// <summary>
	/// The main layout for groups; the only parent of PMGroups.
	/// </summary>
	internal partial class LayoutLayer : IEnumerable
	{
		protected PMControl pmControl;
		protected LayoutLayerNode layerNode;
		protected PMGroupList children; // contains all siblings (groups)

		/// <summary>	
		/// Constructor.
		/// </summary>
		internal LayoutLayer(PMControl pmControl)
		{
			this.pmControl = pmControl;
			this.layerNode = new LayoutLayerNode(this);
			this.children = new PMGroupList();
		} // LayoutLayer()

		/// <summary>
		/// Out-of-range indexes return null instead of throwing.
		/// </summary>
		internal PMGroup this[int index]
		{
			get
			{
				if ((index >= 0) && (index < children.Count))
					return children[index];
				return null;
			} // get
		} // this[]

		internal int Count
		{
			get
			{
				return children.Count;
			}
		} // Count

		public IEnumerator GetEnumerator()
		{
			return this.children.GetEnumerator();
		}

		internal void DoLayoutChildren()
		{
			layerNode.DoLayoutChildren();
		}

		/// <summary>
		/// The list order, not the node order, drives layout; the node is added without regard to
		/// index.
		/// </summary>
		internal void AddGroup(int index, PMGroup group)
		{
			children.Insert(index, group);
			layerNode.AddChild(group.GroupNode);
		} // AddGroup()

		/// <summary>
		/// The group is disposed here and must not be added again.
		/// </summary>
		internal void RemoveGroup(PMGroup group)
		{
			children.Remove(group);
			layerNode.RemoveChild(group.GroupNode);
			group.Dispose();
		} // RemoveGroup()

		/// <summary>
		/// Unlike RemoveGroup, groups are not disposed here.
		/// </summary>
		internal void RemoveAllChildren()
		{
			children.Clear();
			layerNode.RemoveAllChildren();  // also removes Flickr nav icon
			pmControl.DecoratorLayer.RemoveAllChildren();
		} // RemoveAllChildren()

		internal RectangleF Bounds
		{
			get
			{
				return layerNode.Bounds;
			}
			set
			{
				layerNode.Bounds = value;
			}
		} // Bounds()

		internal PLayer LayerNode
		{
			get
			{
				return layerNode;
			}
		} // LayerNode()

		internal RectangleF GlobalFullBounds
		{
			get
			{
				return layerNode.GlobalFullBounds;
			}
		} // GlobalFullBounds()

		internal PNodeList GetAllNodes(PNodeFilter filter, PNodeList results)
		{
			return layerNode.GetAllNodes(filter, results);
		}

		/// <summary>
		/// Positions come from list order, so a layout must follow every sort.
		/// </summary>
		internal void Sort(IComparer comparer)
		{
			children.Sort(comparer);
			DoLayoutChildren();
		}

		
		/// <summary>
		/// The only PLayer in the scene graph (children are added to layoutLayer).
		/// Layout is done when its chidren are added.
		/// </summary>
		internal partial class LayoutLayerNode : PLayer
		{
			protected LayoutLayer layoutLayer;

			internal LayoutLayerNode(LayoutLayer layoutLayer) : base()
			{
				this.layoutLayer = layoutLayer;
			}

			internal void DoLayoutChildren()
			{
				// Other layout styles leave the layer bounds and group bounds as they are.
				switch (layoutLayer.pmControl.LayoutStyle)
				{
					case PMControl.LayoutStyles.Column:
						LayoutColumn();
						break;
					case PMControl.LayoutStyles.TreeMap:
						LayoutTreeMap();
						break;
				} // switch

				// Groups lay out their images after the layer has set each group's bounds and
				// GridSize.
				foreach (PMGroup g in layoutLayer)
				{
					g.DoLayoutChildren();
				} // foreach
			} // DoLayoutChildren()

			internal void LayoutColumn()
			{
				PMControl control = layoutLayer.pmControl;

				// Lay out the groups in a column.
				// Stretch or compress the horizontal size to fit the window.
				// In other words:
				//		allow the groups to fit inside the width of the view plane,
				//		and allow them to be taller than the bottom of the view plane.
				float y = 0;
				// Width excludes the vertical scroll bar so groups never sit under it.
				float viewWidth = control.Width - control.VScrollBar.Width;
				foreach (PMGroup g in layoutLayer)
				{
					// At least one image per row even when the view is narrower than one
					// thumbnail; e.g. 983 / (100 * 1.0) gives 9.
					int maxImagesPerRow =
						(int)Math.Max(
							1,
							Math.Floor(viewWidth / (Constants.DEFAULT_THUMB_DISPLAY_WIDTH * control.Magnification)));
					// 20 images at 9 per row give 3 rows; an empty group gives 0 rows and height
					// 0.
					int numRows = (int)Math.Ceiling((float)g.Count / maxImagesPerRow);
					// 3 rows at magnification 1.0 and ratio 1.25 give 3 * 100 * 1.0 / 1.25 = 240.
					float groupHeight = numRows * Constants.DEFAULT_THUMB_DISPLAY_WIDTH * control.Magnification / control.ImageAspectRatio;
					g.GridSize = new Size(maxImagesPerRow, numRows);
					g.SetBounds(
						0,
						y,
						viewWidth,
						groupHeight);
					y += groupHeight;
				} // foreach

				// Layer height is the sum of group heights, so it may extend past the bottom of
				// the view.
				SetBounds(0, 0, viewWidth, y);
			} // LayoutColumn()

			/// <summary>
			/// Base is not called, so the layer draws nothing itself and only reports that a frame
			/// was painted.
			/// </summary>
			protected override void Paint(PPaintContext paintContext)
			{
				layoutLayer.pmControl.FramePainted();
			} // Paint()
		} // class LayoutLayerNode
	} // class LayoutLayer()
}  // namespace PhotoMesaControl
