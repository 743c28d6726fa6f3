// Stands in for the outside scene-graph library (UMD.HCIL.Piccolo.Nodes, UMD.HCIL.PiccoloX.Nodes):
// the image, text and clip nodes.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Util;

namespace UMD.HCIL.Piccolo.Nodes {

	/// <summary>A node that draws an image scaled into its bounds.</summary>
	public class PImage : PNode {
		protected Image image;

		/// <summary>The image shown; setting it repaints and leaves the bounds to the layout.</summary>
		public virtual Image Image {
			get { return image; }
			set {
				image = value;
				InvalidatePaint();
			}
		}

		protected override void Paint(PPaintContext paintContext) {
			base.Paint(paintContext);
			if (image != null && !Bounds.IsEmpty) paintContext.Graphics.DrawImage(image, Bounds);
		}
	}

	/// <summary>A node that draws a text; its bounds follow the measured text.</summary>
	public class PText : PNode {
		static Graphics measureGraphics;
		string text = "";
		Font font = Control.DefaultFont;
		Brush textBrush = Brushes.Black;
		bool constrainWidth = true, constrainHeight = true;

		public PText() { }

		public PText(string text) {
			Text = text;
		}

		public string Text {
			get { return text; }
			set {
				text = value ?? "";
				Measure();
			}
		}

		public Font Font {
			set {
				font = value;
				Measure();
			}
		}

		/// <summary>The colour of the text (Brush is the background).</summary>
		public Brush TextBrush {
			set {
				textBrush = value;
				InvalidatePaint();
			}
		}

		public bool ConstrainWidthToTextWidth {
			set {
				constrainWidth = value;
				Measure();
			}
		}

		public bool ConstrainHeightToTextHeight {
			set {
				constrainHeight = value;
				Measure();
			}
		}

		/// <summary>Sets the constrained width and height from the text measured in the font.</summary>
		void Measure() {
			if (!constrainWidth && !constrainHeight) {
				InvalidatePaint();
				return;
			}
			if (measureGraphics == null) measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
			SizeF size = text.Length == 0 ? new SizeF(0, font.GetHeight(measureGraphics)) : measureGraphics.MeasureString(text, font);
			SetBounds(X, Y, constrainWidth ? size.Width : Width, constrainHeight ? size.Height : Height);
			InvalidatePaint();
		}

		/// <summary>Fills the background, then draws the text from the top left of the bounds.</summary>
		protected override void Paint(PPaintContext paintContext) {
			base.Paint(paintContext);
			if (text.Length == 0 || textBrush == null) return;
			if (constrainWidth) paintContext.Graphics.DrawString(text, font, textBrush, X, Y);
			else paintContext.Graphics.DrawString(text, font, textBrush, Bounds);
		}
	}
}

namespace UMD.HCIL.PiccoloX.Nodes {

	/// <summary>
	/// A node whose region (a set of rectangles) clips its children. Its full bounds are the region, and
	/// it is never picked itself, only its children inside the region.
	/// </summary>
	public class PClip : PNode {
		List<RectangleF> rectangles = new List<RectangleF>();
		Pen pen;

		public Pen Pen {
			set {
				pen = value;
				InvalidatePaint();
			}
		}

		public void AddRectangle(float x, float y, float width, float height) {
			RectangleF r = new RectangleF(x, y, width, height);
			rectangles.Add(r);
			RectangleF b = rectangles.Count == 1 ? r : RectangleF.Union(Bounds, r);
			SetBounds(b.X, b.Y, b.Width, b.Height);
		}

		public void Reset() {
			rectangles.Clear();
			SetBounds(0, 0, 0, 0);
		}

		internal override RectangleF LocalFullBounds() { return Bounds; }

		protected override void Paint(PPaintContext paintContext) {
			base.Paint(paintContext);
			if (pen != null) foreach (RectangleF r in rectangles) paintContext.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
		}

		public override void FullPaint(PPaintContext paintContext) {
			if (!Visible || !FullIntersects(paintContext.LocalClip)) return;
			paintContext.PushMatrix(MatrixReference);
			Paint(paintContext);
			Graphics g = paintContext.Graphics;
			GraphicsState state = g.Save();
			RectangleF deviceClip = paintContext.DeviceClip;
			using (GraphicsPath path = new GraphicsPath()) {
				foreach (RectangleF r in rectangles) path.AddRectangle(r);
				g.SetClip(path, CombineMode.Intersect);
			}
			paintContext.DeviceClip = RectangleF.Intersect(deviceClip, paintContext.Current.Transform(Bounds));
			foreach (PNode child in ChildrenReference.ToArray()) child.FullPaint(paintContext);
			paintContext.DeviceClip = deviceClip;
			g.Restore(state);
			paintContext.PopMatrix();
		}

		internal override bool FullPick(PPickPath pickPath) {
			if (!Visible || !Pickable) return false;
			pickPath.PushNode(this, MatrixReference);
			RectangleF pick = pickPath.PickBounds;
			bool inside = false;
			foreach (RectangleF r in rectangles) inside |= r.IntersectsWith(pick);
			PNodeList children = ChildrenReference;
			for (int i = children.Count - 1; inside && i >= 0; i--) {
				if (children[i].FullPick(pickPath)) return true;
			}
			pickPath.PopNode();
			return false;
		}
	}
}

namespace UMD.HCIL.PiccoloX.Util {
	/// <summary>Keeps the namespace, which the control imports, in this assembly.</summary>
	internal class PiccoloXUtil { }
}
