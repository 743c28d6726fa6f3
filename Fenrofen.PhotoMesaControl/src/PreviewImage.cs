using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Util;

namespace Fenrofen.PhotoMesaControl
{
	/// <summary>
	/// Decorator node that pops up next to the pointer a larger view of the hovered image, its
	/// larger side PreviewSize pixels on screen, with the image's preview text under it. It shows
	/// only while the image itself is drawn smaller than PreviewSize / PREVIEW_VISIBLE_FACTOR
	/// pixels wide. It is never picked, so it does not hide the image under the pointer.
	/// </summary>
	internal class PreviewImage : PNode
	{
		protected PMControl pmControl;
		protected PMImage pmImage = null;
		protected bool enabled = true;

		protected RectangleF pictureBounds;
		protected string text = null;

		// pixels between the pointer and the preview, and around the picture
		private static float POINTER_OFFSET = 16;
		private static float BORDER = 4;

		internal PreviewImage(PMControl pmControl)
		{
			this.pmControl = pmControl;
			this.Pickable = false;
			this.Visible = false;
		}

		internal PMImage PMImage
		{
			get {return pmImage;}
			set {pmImage = value;}
		}

		/// <summary>
		/// While false, Show does nothing (during and right after a zoom).
		/// </summary>
		internal bool Enabled
		{
			get {return enabled;}
			set {enabled = value;}
		}

		/// <summary>
		/// The image's preview picture, or else the bitmap it has loaded.
		/// </summary>
		private Image Picture
		{
			get
			{
				if (pmImage == null)
					return null;
				return (pmImage.PreviewImage != null) ? pmImage.PreviewImage : pmImage.Image;
			}
		}

		/// <summary>
		/// Shows the preview of PMImage beside the pointer, given in global coordinates, within the
		/// camera's view; hides it when the image is drawn large enough or has nothing to show.
		/// </summary>
		internal void Show(PointF position)
		{
			if (!enabled)
				return;

			Image picture = Picture;
			float scale = pmControl.Canvas.Camera.ViewScale;
			int previewSize = pmControl.PreviewSize;
			if (picture == null || !pmImage.PreviewImageVisible ||
				pmImage.ImageBounds.Width * scale * Constants.PREVIEW_VISIBLE_FACTOR >= previewSize)
			{
				Hide();
				return;
			}

			// Picture size in pixels: the larger side is the preview size.
			float width = previewSize;
			float height = previewSize;
			if (picture.Width >= picture.Height)
				height = previewSize * picture.Height / (float)picture.Width;
			else
				width = previewSize * picture.Width / (float)picture.Height;

			text = pmImage.PreviewTextVisible ? pmImage.PreviewText : null;
			float textHeight = 0;
			if (text != null)
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				using (Graphics g = Graphics.FromImage(bitmap))
					textHeight = (float)Math.Ceiling(g.MeasureString(text, pmControl.ImageFont, (int)width).Height);
			}

			// Below and right of the pointer, or on the other side where the view ends.
			float boxWidth = (width + 2 * BORDER) / scale;
			float boxHeight = (height + textHeight + 2 * BORDER) / scale;
			float offset = POINTER_OFFSET / scale;
			RectangleF view = pmControl.Canvas.Camera.ViewBounds;
			float x = position.X + offset;
			float y = position.Y + offset;
			if (x + boxWidth > view.Right)
				x = Math.Max(view.X, position.X - offset - boxWidth);
			if (y + boxHeight > view.Bottom)
				y = Math.Max(view.Y, position.Y - offset - boxHeight);

			pictureBounds = new RectangleF(x + BORDER / scale, y + BORDER / scale, width / scale, height / scale);
			// Like the navigation indicator, it puts itself back on the decorator layer, which
			// RemoveAllGroups and Reset clear.
			if (Parent == null)
				pmControl.DecoratorLayer.AddChild(this);
			MoveToFront();
			Bounds = new RectangleF(x, y, boxWidth, boxHeight);
			Visible = true;
			InvalidatePaint();
		}

		internal void Hide()
		{
			if (Visible)
			{
				Visible = false;
				InvalidatePaint();
			}
		}

		protected override void Paint(PPaintContext paintContext)
		{
			Image picture = Picture;
			if (picture == null)
				return;

			Graphics g = paintContext.Graphics;
			float s = paintContext.Scale;
			g.FillRectangle(pmControl.ImageBackgroundBrush, Bounds);
			g.DrawRectangle(pmControl.ImageLinePen, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
			try
			{
				g.DrawImage(picture, pictureBounds);
			}
			catch (Exception)
			{
				// the image's bitmap was replaced (and disposed) since the last layout
			}

			if (text != null)
			{
				// The text is drawn in screen pixels, so it keeps its size at any zoom.
				Matrix saveMatrix = g.Transform;
				g.ScaleTransform(1 / s, 1 / s);
				RectangleF textRect = new RectangleF(pictureBounds.X * s, pictureBounds.Bottom * s,
					pictureBounds.Width * s, (Bounds.Bottom - pictureBounds.Bottom) * s);
				g.DrawString(text, pmControl.ImageFont, pmControl.ImageTextBrush, textRect);
				g.Transform = saveMatrix;
			}
		}
	}
}
