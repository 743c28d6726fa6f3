using System;
using System.Drawing;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
    public partial class PhotoPanel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// A left-button drag on the photo draws the rubber band; MouseUp selects the labels it
        /// touches.
        /// </summary>
        private void pictureBoxPV_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Globals.CurrentPhoto != null)
            {
                Dragging = true;
                DragStart = new Point(e.X, e.Y);
                DragEnd = DragStart;
                pictureBoxPV.Invalidate();
            }
        }

        private void pictureBoxPV_MouseMove(object sender, MouseEventArgs e)
        {
            if (Dragging)
            {
                DragEnd = new Point(e.X, e.Y);
                pictureBoxPV.Invalidate();
            }
        }
    }
}
