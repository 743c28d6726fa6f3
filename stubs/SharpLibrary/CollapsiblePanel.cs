// Stands in for the outside control library's CollapsiblePanel (SharpLibrary.WinControls): the body
// of one section of a CollapsibleBar, which draws the section's title strip above it. Height is the
// body's height: 0 when collapsed, ExpandedHeight when expanded.
using System.Windows.Forms;

namespace SharpLibrary.WinControls
{
	public class CollapsiblePanel : Panel
	{
		private CollapsiblePanelState panelState = CollapsiblePanelState.Expanded;
		private int expandedHeight = 100;
		private string titleText = "";
		private int imageIndex = -1;
		private int selectedImageIndex = -1;
		private bool fixedHeightPanel;

		public CollapsiblePanelState PanelState
		{
			get { return panelState; }
			set
			{
				if (panelState == value)
					return;
				panelState = value;
				// Hidden while collapsed, so that no child shows or takes the focus. Shown before it
				// grows: Mono's ListView lays out its column header only when resized while shown.
				// Mono shows a 0 high panel 1 high, which would become the expanded height.
				int height = expandedHeight;
				Visible = value == CollapsiblePanelState.Expanded;
				Height = (value == CollapsiblePanelState.Collapsed) ? 0 : height;
				Relayout();
			}
		}

		/// <summary>The body height when expanded; setting a height on the panel updates it.</summary>
		public int ExpandedHeight
		{
			get { return expandedHeight; }
			set
			{
				expandedHeight = value;
				if (panelState == CollapsiblePanelState.Expanded)
					Height = value;
			}
		}

		public string TitleText
		{
			get { return titleText; }
			set
			{
				titleText = value;
				if (Parent != null)
					Parent.Invalidate();
			}
		}

		/// <summary>Image of the title strip in the bar's ImageList; an index beyond the list shows none.</summary>
		public int ImageIndex
		{
			get { return imageIndex; }
			set { imageIndex = value; }
		}

		/// <summary>Image shown while the pointer is over the title; outside the list, ImageIndex is shown.</summary>
		public int SelectedImageIndex
		{
			get { return selectedImageIndex; }
			set { selectedImageIndex = value; }
		}

		/// <summary>A fixed-height panel cannot be resized by dragging the edge under it.</summary>
		public bool FixedHeightPanel
		{
			get { return fixedHeightPanel; }
			set { fixedHeightPanel = value; }
		}

		/// <summary>
		/// A height above 0 becomes the expanded height. A collapsed panel stays 0 high, and a height
		/// of 0 on an expanded panel gives it its expanded height.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (height > 0)
				expandedHeight = height;
			if (panelState == CollapsiblePanelState.Collapsed)
				height = 0;
			else if (height <= 0)
				height = expandedHeight;
			base.SetBoundsCore(x, y, width, height, specified);
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			// Once shown, the bar moves the panels after this resize has finished: Mono
			// ends a resize by putting the panel back where it was when the resize began.
			CollapsibleBar bar = Parent as CollapsibleBar;
			if (bar != null && bar.IsHandleCreated)
				bar.BeginInvoke(new MethodInvoker(bar.LayoutPanels));
			else
				Relayout();
		}

		private void Relayout()
		{
			CollapsibleBar bar = Parent as CollapsibleBar;
			if (bar != null)
				bar.LayoutPanels();
		}
	}
}
