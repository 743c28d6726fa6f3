// Stands in for the outside control library's CollapsibleBar (SharpLibrary.WinControls): a container
// that stacks its CollapsiblePanels top to bottom, each under a title strip with an image, the
// panel's TitleText in TitleFont and an open/closed arrow. Clicking a title collapses or expands the
// panel; dragging the edge under an expanded panel resizes it; the bar scrolls when the panels do
// not fit.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SharpLibrary.WinControls
{
	public class CollapsibleBar : Panel
	{
		private const int TitleHeight = 25;
		private const int GripHeight = 5;

		private CollapsiblePanelCollection panels;
		private ScrollBarEx verticalScrollBar = new ScrollBarEx();
		private ImageListEx imageList;
		private Font titleFont = new Font("Microsoft Sans Serif", 8.25F);
		private int firstPanelTopMargin = 8, panelTopMargin = 8, panelLeftMargin = 8, panelRightMargin = 8;
		private CollapsiblePanelResizeMode panelResizeMode = CollapsiblePanelResizeMode.Full;
		private VisualStyle visualStyle = VisualStyle.Office2003;
		private bool layingOut;
		private CollapsiblePanel hotPanel;
		private CollapsiblePanel dragPanel;
		private int dragStartY, dragStartHeight;

		public CollapsibleBar()
		{
			panels = new CollapsiblePanelCollection(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			verticalScrollBar.Dock = DockStyle.Right;
			verticalScrollBar.Visible = false;
			verticalScrollBar.ValueChanged += delegate { LayoutPanels(); };
			Controls.Add(verticalScrollBar);
		}

		public CollapsiblePanelCollection Panels { get { return panels; } }

		/// <summary>The bar's own scroll bar; it shows itself when the panels do not fit.</summary>
		public ScrollBarEx VerticalScrollBar { get { return verticalScrollBar; } }

		public ImageListEx ImageList { get { return imageList; } set { imageList = value; Invalidate(); } }
		public Font TitleFont { get { return titleFont; } set { titleFont = value; Invalidate(); } }
		public int FirstPanelTopMargin { get { return firstPanelTopMargin; } set { firstPanelTopMargin = value; LayoutPanels(); } }
		public int PanelTopMargin { get { return panelTopMargin; } set { panelTopMargin = value; LayoutPanels(); } }
		public int PanelLeftMargin { get { return panelLeftMargin; } set { panelLeftMargin = value; LayoutPanels(); } }
		public int PanelRightMargin { get { return panelRightMargin; } set { panelRightMargin = value; LayoutPanels(); } }
		public CollapsiblePanelResizeMode PanelResizeMode { get { return panelResizeMode; } set { panelResizeMode = value; LayoutPanels(); } }
		public VisualStyle VisualStyle { get { return visualStyle; } set { visualStyle = value; Invalidate(); } }

		private int ContentHeight()
		{
			int h = firstPanelTopMargin;
			foreach (CollapsiblePanel p in panels)
				h += TitleHeight + p.Height + panelTopMargin;
			return h;
		}

		/// <summary>Puts every panel under its title strip, one after the other, and sets the scroll bar.</summary>
		internal void LayoutPanels()
		{
			if (layingOut)
				return;
			layingOut = true;
			try
			{
				int content = ContentHeight();
				bool scroll = content > ClientSize.Height && ClientSize.Height > 0;
				int offset = scroll ? Math.Min(verticalScrollBar.Value, content - ClientSize.Height) : 0;
				if (scroll)
				{
					verticalScrollBar.Minimum = 0;
					verticalScrollBar.Maximum = content - 1;
					verticalScrollBar.LargeChange = Math.Max(1, ClientSize.Height);
					verticalScrollBar.SmallChange = 16;
				}
				verticalScrollBar.Value = offset;
				verticalScrollBar.Visible = scroll;
				int width = ClientSize.Width - panelLeftMargin - panelRightMargin - (scroll ? verticalScrollBar.Width : 0);
				int y = firstPanelTopMargin - offset;
				foreach (CollapsiblePanel p in panels)
				{
					int w = panelResizeMode == CollapsiblePanelResizeMode.Full ? Math.Max(1, width) : p.Width;
					p.SetBounds(panelLeftMargin, y + TitleHeight, w, p.Height);
					y += TitleHeight + p.Height + panelTopMargin;
				}
			}
			finally
			{
				layingOut = false;
			}
			Invalidate();
		}

		private Rectangle TitleRect(CollapsiblePanel p)
		{
			return new Rectangle(p.Left, p.Top - TitleHeight, p.Width, TitleHeight);
		}

		private CollapsiblePanel TitleAt(Point pt)
		{
			foreach (CollapsiblePanel p in panels)
				if (TitleRect(p).Contains(pt))
					return p;
			return null;
		}

		/// <summary>The expanded, resizable panel whose bottom edge is at pt.</summary>
		private CollapsiblePanel GripAt(Point pt)
		{
			foreach (CollapsiblePanel p in panels)
				if (p.PanelState == CollapsiblePanelState.Expanded && !p.FixedHeightPanel
					&& pt.X >= p.Left && pt.X < p.Right && pt.Y >= p.Bottom && pt.Y < p.Bottom + GripHeight)
					return p;
			return null;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutPanels();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			foreach (CollapsiblePanel p in panels)
			{
				Rectangle r = TitleRect(p);
				if (!r.IntersectsWith(e.ClipRectangle))
					continue;
				using (GraphicsPath path = RoundedTop(r, 5))
				using (LinearGradientBrush brush = new LinearGradientBrush(r, Color.White, ControlPaint.Light(p.BackColor.IsEmpty ? SystemColors.Control : p.BackColor, 0.2f), LinearGradientMode.Horizontal))
				{
					e.Graphics.FillPath(brush, path);
				}
				int textLeft = r.Left + 6;
				Image image = null;
				if (imageList != null)
				{
					if (p == hotPanel)
						image = imageList.GetImage(p.SelectedImageIndex);
					if (image == null)
						image = imageList.GetImage(p.ImageIndex);
				}
				if (image != null)
				{
					// The image stands out above the strip, into the margin over it.
					Size s = imageList.ImageSize;
					e.Graphics.DrawImage(image, new Rectangle(r.Left + 2, r.Bottom - s.Height, s.Width, s.Height));
					textLeft = r.Left + 4 + s.Width;
				}
				Rectangle textRect = new Rectangle(textLeft, r.Top, Math.Max(0, r.Right - 22 - textLeft), r.Height);
				Font font = p == hotPanel ? new Font(titleFont, titleFont.Style | FontStyle.Underline) : titleFont;
				TextRenderer.DrawText(e.Graphics, p.TitleText, font, textRect, p.ForeColor,
					TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
				if (font != titleFont)
					font.Dispose();
				DrawArrow(e.Graphics, new Rectangle(r.Right - 20, r.Top + 5, 15, 15), p.ForeColor, p.PanelState == CollapsiblePanelState.Expanded);
			}
		}

		private static GraphicsPath RoundedTop(Rectangle r, int radius)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddArc(r.Left, r.Top, radius * 2, radius * 2, 180, 90);
			path.AddArc(r.Right - radius * 2 - 1, r.Top, radius * 2, radius * 2, 270, 90);
			path.AddLine(r.Right - 1, r.Bottom, r.Left, r.Bottom);
			path.CloseFigure();
			return path;
		}

		/// <summary>A chevron in a circle: pointing up when expanded (click to collapse), down when collapsed.</summary>
		private static void DrawArrow(Graphics g, Rectangle r, Color color, bool up)
		{
			using (Pen pen = new Pen(color, 1.5f))
			{
				g.DrawEllipse(pen, r);
				int cx = r.Left + r.Width / 2, cy = r.Top + r.Height / 2, d = up ? -2 : 2;
				g.DrawLines(pen, new Point[] { new Point(cx - 3, cy - d), new Point(cx, cy + d), new Point(cx + 3, cy - d) });
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			dragPanel = GripAt(e.Location);
			if (dragPanel != null)
			{
				dragStartY = e.Y;
				dragStartHeight = dragPanel.Height;
				Capture = true;
				return;
			}
			CollapsiblePanel p = TitleAt(e.Location);
			if (p != null)
				p.PanelState = p.PanelState == CollapsiblePanelState.Expanded ? CollapsiblePanelState.Collapsed : CollapsiblePanelState.Expanded;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (dragPanel != null)
			{
				dragPanel.Height = Math.Max(1, dragStartHeight + e.Y - dragStartY);
				LayoutPanels();
				return;
			}
			CollapsiblePanel hot = TitleAt(e.Location);
			Cursor = GripAt(e.Location) != null ? Cursors.HSplit : hot != null ? Cursors.Hand : Cursors.Default;
			if (hot != hotPanel)
			{
				hotPanel = hot;
				Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (dragPanel != null)
			{
				dragPanel = null;
				Capture = false;
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (hotPanel != null)
			{
				hotPanel = null;
				Invalidate();
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (!verticalScrollBar.Visible)
				return;
			int max = verticalScrollBar.Maximum - verticalScrollBar.LargeChange + 1;
			verticalScrollBar.Value = Math.Max(0, Math.Min(max, verticalScrollBar.Value - e.Delta / 120 * verticalScrollBar.SmallChange * 3));
		}
	}

	/// <summary>The bar's panels, in order; adding one also puts it in the bar's Controls.</summary>
	public class CollapsiblePanelCollection : CollectionBase
	{
		private CollapsibleBar bar;

		public CollapsiblePanelCollection(CollapsibleBar bar)
		{
			this.bar = bar;
		}

		public void AddRange(CollapsiblePanel[] panels)
		{
			foreach (CollapsiblePanel p in panels)
				List.Add(p);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			bar.Controls.Add((CollapsiblePanel)value);
			bar.LayoutPanels();
		}
	}

	/// <summary>The bar's vertical scroll bar. The colours and the style are kept for the designer; the bar draws as a system scroll bar.</summary>
	public class ScrollBarEx : VScrollBar
	{
		public Color GripperDarkColor { get; set; }
		public Color GripperLightColor { get; set; }
		public Color HoverColor { get; set; }
		public Color PressedColor { get; set; }
		public ScrollBarExStyle Style { get; set; }
	}
}
