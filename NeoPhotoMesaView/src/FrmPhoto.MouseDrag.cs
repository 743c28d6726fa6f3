/*
 * Pans the photo by dragging. MouseDown starts a drag, and MouseMove shifts the image offset
 * imgX/imgY by the mouse movement and repaints.
 */
using System;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	public partial class FrmPhoto : System.Windows.Forms.Form
	{
		/// <summary>
		/// A left-button drag pans the photo; MouseUp ends it.
		/// </summary>
		private void pictureBoxMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && Globals.CurrentPhotoImage != null)
			{
				Drag = true;
				DragStart = new System.Drawing.Point(e.X, e.Y);
			}
		}

		private void pictureBoxMain_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Drag)
			{
				// A move from (10,10) to (14,7) shifts the image by (4,-3).
				imgX += e.X - DragStart.X;
				imgY += e.Y - DragStart.Y;
				// Resetting the start point makes each event add only its own step, not the whole
				// drag again.
				DragStart = new System.Drawing.Point(e.X, e.Y);
				pictureBoxMain.Invalidate();
			}
		}
	}
}
