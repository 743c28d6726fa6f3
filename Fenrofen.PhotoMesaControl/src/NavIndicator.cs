/*
 * A Piccolo node that frames a region with a thin rectangle and thick corner brackets. It can also
 * show a magnification label at the top-left and, in treemap layout, a usage hint at the
 * bottom-left. Pen widths and font size are divided by the paint scale, so they keep a fixed
 * on-screen size at any zoom. Assigning bounds in the constructor attaches the node to the
 * control's decorator layer through the SetBounds override. The Color setter recolors both pens
 * and rebuilds the text brushes with the new alpha; the Fade animation drives this setter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Activities;
using UMD.HCIL.Piccolo.Util;
using UMD.HCIL.Piccolo.Nodes;
using UMD.HCIL.PiccoloX;

namespace Fenrofen.PhotoMesaControl
{
	/// <summary>
	/// Implementing PColorActivity.Target lets a color activity animate this node through its Color
	/// property.
	/// </summary>
	internal class NavIndicator : PNode, PColorActivity.Target
	{
		internal enum RenderStyles
		{
			Outline,
			Block
		};

		protected PMControl pmControl;

		protected int thinPenWidth = Constants.NAV_INDICATOR_THIN_WIDTH;
		protected int thickPenWidth = Constants.NAV_INDICATOR_THICK_WIDTH;

		protected float renderedPenWidth = Constants.NAV_INDICATOR_VERY_THICK_WIDTH;
		protected float prevRenderedPenWidth = 0f;
		protected Cursor blankCursor = null;

		protected Pen thinPen;
		protected Pen thickPen;
		/// <summary>
		/// Magnification shown as a percentage; when it is zero or less, no label is drawn.
		/// </summary>
		protected float mag;

		protected Brush textBackgroundBrush;
		protected Brush textBrush;

		protected Font font = null;
		/// <summary>
		/// Paint scale the cached font was built for; it starts at 0 so the first paint that needs
		/// text builds the font.
		/// </summary>
		protected float prevPaintScale = 0f;

		protected NavIndicator.RenderStyles renderStyle;
		protected RectangleF targetBounds;

		internal NavIndicator(PMControl pmControl)
		{
			this.pmControl = pmControl;
			this.Visible = true;
			// Not pickable, so input events go to the nodes underneath the indicator.
			this.Pickable = false;

			blankCursor = new Cursor(this.GetType().Module.Assembly.GetManifestResourceStream("PhotoMesaControl.Resources.blank-cursor.cur"));

			thinPen = new Pen(Constants.NAV_INDICATOR_COLOR);
			thinPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			thinPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;

			thickPen = new Pen(Constants.NAV_INDICATOR_COLOR);
			thickPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			thickPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			this.Color = Constants.NAV_INDICATOR_COLOR;

			this.mag = 0;

			// Assigning Bounds runs the SetBounds override, which adds this parentless node to the
			// decorator layer.
			this.Bounds = pmControl.LayoutLayer.Bounds;
		}

		internal RenderStyles RenderStyle
		{
			get {return renderStyle;}
			set {renderStyle = value;}
		}

		internal float Magnification
		{
			get {return mag;}
			set {mag = value;}
		}

		internal void Fade(bool hideCursor)
		{
			// Animates Color from its current value toward the fade color, so the frame and text
			// brushes change together.
			PColorActivity fadeAnimation =
				new PColorActivity(Constants.NAV_INDICATOR_FADE_TIME, 0, 1, ActivityMode.SourceToDestination, this, Constants.NAV_INDICATOR_FADE_COLOR);
			PActivityScheduler scheduler = pmControl.Canvas.Root.ActivityScheduler;
			scheduler.AddActivity(fadeAnimation);
			// The callback is attached only when hideCursor is true; it swaps in the blank cursor
			// once the fade completes.
			if (hideCursor)
				fadeAnimation.ActivityFinished = new ActivityFinishedDelegate(AfterFadeAnimation);
		}

		protected void AfterFadeAnimation(PActivity activity)
		{
			pmControl.Cursor = blankCursor;
		}

		public Color Color
		{
			get {return thickPen.Color;}
			set
			{
				thickPen.Color = value;
				thinPen.Color = value;

				// The new color's alpha is copied into the text brushes, so the labels fade with
				// the frame. The old brushes are disposed before they are replaced so their GDI
				// resources are released.
				byte a = value.A;
				if (this.textBrush != null)
					this.textBrush.Dispose();
				if (this.textBackgroundBrush != null)
					this.textBackgroundBrush.Dispose();
				this.textBrush = new SolidBrush(Color.FromArgb(a, Color.Black));
				this.textBackgroundBrush = new SolidBrush(Color.FromArgb(a, Color.FromArgb(200, 200, 200)));

				InvalidatePaint();
			}
		}

		internal RectangleF TargetBounds
		{
			get {return targetBounds;}
			set
			{
				targetBounds = value;
			}
		}

		public override bool SetBounds(float x, float y, float width, float height)
		{
			bool boundsChanged = base.SetBounds(x, y, width, height);
			// Only a parentless node is attached, so later bound changes don't add it to the layer
			// again.
			if (Parent == null)
				pmControl.DecoratorLayer.AddChild(this);
			return boundsChanged;
		}

		protected override void Paint(PPaintContext paintContext)
		{
			Graphics g = paintContext.Graphics;

			float x = Bounds.X, y = Bounds.Y, width = Bounds.Width, height = Bounds.Height;
			// Length of each corner bracket arm: 20% of the shorter side, e.g. 300x100 bounds give
			// 20.
			float inset = Math.Min(width * 0.2f, height * 0.2f);
			
			// Dividing by scale fixes the on-screen width: a width of 4 at scale 2 becomes 2 local
			// units.
			float thickWidth = thickPenWidth / paintContext.Scale;
			float thickInset = thickWidth / 2;
			float thinWidth = thinPenWidth / paintContext.Scale;
			float thinInset = thinWidth / 2;
			thickPen.Width = thickWidth;
			thinPen.Width = thinWidth;

			// The thin rectangle's stroke spans from thickWidth - thinWidth to thickWidth inward
			// from the bounds, so it sits flush with the inner edge of the brackets.
			g.DrawRectangle(thinPen, x + thickWidth - thinInset, y + thickWidth - thinInset,
				width - 2 * (thickWidth - thinInset), height - 2 * (thickWidth - thinInset));

			// Each corner gets two thick lines from a point offset by half the pen width, which
			// keeps the stroke inside the bounds; round caps join the two arms.
			g.DrawLine(thickPen, x + thickInset, y + thickInset, x + thickInset, y + inset);
			g.DrawLine(thickPen, x + thickInset, y + thickInset, x + inset, y + thickInset);

			g.DrawLine(thickPen, x + width - thickInset, y + thickInset, x + width - thickInset, y + inset);
			g.DrawLine(thickPen, x + width - thickInset, y + thickInset, x + width - inset, y + thickInset);

			g.DrawLine(thickPen, x + thickInset, y + height - thickInset, x + thickInset, y + height - inset);
			g.DrawLine(thickPen, x + thickInset, y + height - thickInset, x + inset, y + height - thickInset);

			g.DrawLine(thickPen, x + width - thickInset, y + height - thickInset, x + width - thickInset, y + height - inset);
			g.DrawLine(thickPen, x + width - thickInset, y + height - thickInset, x + width - inset, y + height - thickInset);

			// The font is rebuilt only when the scale changes, keeping the text at 12 units on
			// screen; the old font is disposed first.
			if (mag > 0 || pmControl.ShowTip)
			{
				if (prevPaintScale != paintContext.Scale)
				{
					if (font != null)
						font.Dispose();
					font = new Font("Arial", 12 / paintContext.Scale);
					prevPaintScale = paintContext.Scale;
				}
			}

			if (mag > 0)
			{
				bool omit = false;
				// Three progressively shorter labels are tried; if even the bare percentage (e.g.
				// mag 1.5 gives "150%") is wider than the bounds, nothing is drawn.
				string magString = "Magnification: " + ((int) Math.Round(mag * 100)).ToString() + "%";
				SizeF magSize = g.MeasureString(magString, font);
				if (magSize.Width > width)
				{
					magString = "Mag: " + ((int) Math.Round(mag * 100)).ToString() + "%";
					magSize = g.MeasureString(magString, font);
					if (magSize.Width > width)
					{
						magString = ((int) Math.Round(mag * 100)).ToString() + "%";
						magSize = g.MeasureString(magString, font);
						if (magSize.Width > width)
							omit = true;
					}
				}
				if (!omit)
				{
					// Placed just inside the top-left bracket, with its width clipped to the space
					// between the brackets.
					RectangleF magRectangle = new RectangleF(x + thickWidth, y + thickWidth,
						Math.Min(magSize.Width, width - 2 * thickWidth), magSize.Height);
					g.FillRectangle(textBackgroundBrush, magRectangle);
					g.DrawString(magString, font, textBrush, magRectangle);
				}
			}

			if (pmControl.ShowTip && pmControl.LayoutStyle == PMControl.LayoutStyles.TreeMap)
			{
				bool omit = false;
				string promptString = "Left/Right-click to zoom in/out    -    Control-click to select";
				SizeF promptSize = g.MeasureString(promptString, font);
				if (promptSize.Width > width)
				{
					promptString = "Click zooms   -   Control-click selects";
					promptSize = g.MeasureString(promptString, font);
					if (promptSize.Width > width)
					{
						promptString = "Control-click selects";
						promptSize = g.MeasureString(promptString, font);
						if (promptSize.Width > width)
							omit = true;
					}
				}
				if (!omit)
				{
					// Anchored bottom-left, with its lower edge thickWidth above the bottom of the
					// bounds.
					RectangleF promptRectangle = new RectangleF(
						x + thickWidth, y + height - thickWidth - promptSize.Height,
						Math.Min(promptSize.Width, width - 2 * thickWidth), promptSize.Height);
					g.FillRectangle(textBackgroundBrush, promptRectangle);
					g.DrawString(promptString, font, textBrush, promptRectangle);
				}
			}
		}
	}
}
