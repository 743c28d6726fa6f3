using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Fenrofen.PhotoMesaControl
{
	//-----------------------------------------------------
	// class Util
	//
	/// <summary> 
	/// Static utility methods.
	/// </summary>
	/// 
	//-----------------------------------------------------
	internal class Util
	{
		protected static Color darkShadow  = Color.FromArgb(200, Color.Black);
		protected static Color lightShadow = Color.FromArgb(0, Color.Black);
		protected static Bitmap shadowBM = null;

		[DllImportAttribute("gdi32.dll")]
		private static extern bool BitBlt(System.IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, System.IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
		[DllImportAttribute("User32.dll")]
		public static extern System.IntPtr GetDC(System.IntPtr hWnd);
		[DllImportAttribute("User32.dll")]
		public static extern int ReleaseDC(System.IntPtr hWnd, System.IntPtr hDC);

		/// <summary>
		/// A cached circle with a dark center and clear edge is sliced into a corner, an edge and a
		/// far-corner piece along the right and bottom sides. Those pieces are stretched to the
		/// shadow size.
		/// </summary>
		public static void PaintDropShadow(Graphics g, float scale, float x, float y, float width, float height) 
		{

			// Create light to dark circular path to draw with brush
			int r = Constants.IMAGE_DROPSHADOW_WIDTH;

			// Height and width use scale
			float heightWidth = r / scale;

			// Create light to dark circular path to draw with brush
			if (shadowBM == null) 
			{
				GraphicsPath path = new GraphicsPath();
				path.AddEllipse(0, 0, 2*r, 2*r);									

				PathGradientBrush pb = new PathGradientBrush(path);
				pb.CenterColor   = darkShadow;
				pb.SurroundColors = new Color[] {lightShadow};

				shadowBM = new Bitmap(2*r, 2*r);
				Graphics shadowG = Graphics.FromImage(shadowBM);
				shadowG.FillEllipse(pb, 0, 0, 2*r, 2*r);
				shadowG.Dispose();
				pb.Dispose();
			}

			// Draw into the image
			g.DrawImage(shadowBM,
				new RectangleF(x+width, y, heightWidth, heightWidth),
				new RectangleF(r, 0, r, r), GraphicsUnit.Pixel);
			// A one-pixel-high strip of the gradient is stretched down the side, so the shadow
			// stays uniform along the edge.
			g.DrawImage(shadowBM,
				new RectangleF(x+width, y+heightWidth, heightWidth, height-heightWidth),
				new RectangleF(r, r, r, 1), GraphicsUnit.Pixel);
			g.DrawImage(shadowBM,
				new RectangleF(x+width, y+height, heightWidth, heightWidth),
				new RectangleF(r, r, r, r), GraphicsUnit.Pixel);
			g.DrawImage(shadowBM,
				new RectangleF(x+heightWidth, y+height, width-heightWidth, heightWidth),
				new RectangleF(r, r, 1, r), GraphicsUnit.Pixel);
			g.DrawImage(shadowBM,
				new RectangleF(x, y+height, heightWidth, heightWidth),
				new RectangleF(0, r, r, r), GraphicsUnit.Pixel);
		}

		/// <summary> 
		/// Returns <c>true</c> if the point is inside the rectangle.
		/// </summary>
		/// <param name="pt">
		/// Point in the coordinate system of the rectangle.
		/// </param>
		/// <param name="rect">
		/// Rectangle within the coordinate system of the point.
		/// </param>
		/// <returns> Boolean
		/// </returns>
		internal static bool PointInRect(PointF pt, RectangleF rect)
		{
			bool ret = false;
			// Edges count as inside. An empty rectangle never contains a point.
			if (!rect.IsEmpty &&
				pt.X >= rect.X && pt.X <= rect.X + rect.Width &&
				pt.Y >= rect.Y && pt.Y <= rect.Y + rect.Height)
			{
				ret = true;
			}
			return ret;
		}

		/// <summary>
		/// Linear interpolation between a and b.
		/// </summary>
		/// <param name="t">
		/// Interpolant parameter.
		/// </param>
		/// <param name="a">
		/// Interval start.
		/// </param>
		/// <param name="b">
		/// Interval end.
		/// </param>
		/// <returns>
		/// the interpolated value.
		/// </returns>
		internal static float Lerp(float t, float a, float b)
		{
			// t = 0 gives a and t = 1 gives b. For example, t = 0.25, a = 10, b = 20 gives 12.5. t
			// is not clamped.
			return a + t * (b - a);
		}

		/// <summary>
		/// Copies the on-screen image of the given control into a bitmap.
		/// </summary>
		/// <param name="control">
		/// Control to copy.
		/// </param>
		/// <returns>
		/// the bitmap with the control's image.
		/// </returns>
		internal static Bitmap GetImage(Control control)
		{
			// Without a window handle the result is a blank bitmap of the control's size.
			Bitmap bmap = new Bitmap(control.Width, control.Height);

			if (control.IsHandleCreated) 
			{
				IntPtr controlDC = GetDC(control.Handle);    

				Bitmap cacheMap = new Bitmap (control.Width, control.Height);

				    Graphics newG;
				    IntPtr nativeGraphicsDC;

					newG= Graphics.FromImage (bmap);
					nativeGraphicsDC = newG.GetHdc();
				    
				    // The copy reads from the screen DC, so overlapping windows appear in the
				    // result.
				    BitBlt (nativeGraphicsDC, 0, 0, cacheMap.Width, 
					    cacheMap.Height, 
					    controlDC, 0, 0, 0x00CC0020);
				    cacheMap.Dispose();
				    
				    // Both DCs are released before the Graphics is disposed.
				    ReleaseDC (control.Handle, controlDC);
				    newG.ReleaseHdc(nativeGraphicsDC);

					newG.Dispose();
			}

			return bmap;
		}
	}
}
