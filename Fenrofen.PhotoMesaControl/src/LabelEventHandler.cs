using System;
using System.Windows.Forms;

using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Nodes;
using UMD.HCIL.Piccolo.Util;
using UMD.HCIL.Piccolo.Event;
using UMD.HCIL.PiccoloX.Nodes;
using UMD.HCIL.PiccoloX.Util;
using System.Drawing;


namespace Fenrofen.PhotoMesaControl
{
	/// <summary>
	/// This handler is used to provide dragging for image labels.
	/// </summary>
	internal class LabelEventHandler : PDragSequenceEventHandler
	{
		protected PMControl pmControl;

		protected Cursor prevCursor = null;
		protected bool enabled = true;
		protected System.Windows.Forms.ContextMenu cMenu = null;

		public LabelEventHandler(PMControl pmControl) : base()
		{
			this.pmControl = pmControl;
			this.AcceptsEvent = null; // do not accept drags
		} // LabelEventHandler()

		/// <summary>
		/// Entering a label with no button down locks out the other handlers until the pointer
		/// enters something else with no button held.
		/// </summary>
		public override void OnMouseEnter(object sender, PInputEventArgs e)
		{
			base.OnMouseEnter(sender, e);
			if (e.PickedNode is PMImage.PLabel)
			{
				// The enabled flag makes the lock happen once; a second enter would otherwise save
				// the Arrow cursor as the one to restore.
				if ((e.Button == MouseButtons.None) && enabled)
				{
					// Prevent clicking underlying image and preventing reorientation on mouse up.
					prevCursor = this.pmControl.NavCursor;
					this.pmControl.NavCursor = Cursors.Arrow;
					this.pmControl.DisableEventHandlers();  // prevent panning image
					enabled = false;
				} // if
			} // if
			else
			{
				// We have entered some other image;  the user has released the mouse.
				if (e.Button == MouseButtons.None)  ReleaseLabelLock();
			}
		} // OnMouseEnter()

        /// <summary>
        /// Left release reports where the label was dropped; right release opens a delete menu for
        /// that label.
        /// </summary>
        public override void OnMouseUp(object sender, PInputEventArgs e)
        {
            base.OnMouseUp(sender, e);
			if (e.PickedNode is PMImage.PLabel)
			{
                PMImage.PLabel label = e.PickedNode as PMImage.PLabel;
                PMImage thisImage = label.PMImage;
                if (e.Button == MouseButtons.Left)
                {
                    // Positions are taken from the label after OnDrag has updated them during the
                    // drag.
                    PMImage.LabelPositionEventArgs eargs =
                        new PMImage.LabelPositionEventArgs(label.Text, label.XPos, label.YPos);
                    thisImage.OnLabelPositionChanged(eargs);
                }
                else if (e.Button == MouseButtons.Right)
                {
					// First create a new context menu, letting go of the previous one
                    if (cMenu != null)
                        cMenu.Dispose();
                    cMenu = new System.Windows.Forms.ContextMenu();
                    // Create delete menu-item and hook event to it
                    System.Windows.Forms.MenuItem item = new DeleteLabelMenuItem("Delete Label", thisImage, label);
                    item.Click += new System.EventHandler(this.mi_Click);
                    cMenu.MenuItems.Add(item);
                    cMenu.Show(this.pmControl, new Point((int)e.CanvasPosition.X, (int)e.CanvasPosition.Y));

                }

			} // if
        }

        private void mi_Click(object sender, System.EventArgs e)
        {
            DeleteLabelMenuItem dlmi = (DeleteLabelMenuItem)sender;
            // Labels are removed by text, so two labels with the same text on one image cannot be
            // told apart here.
            dlmi.PMImage.RemoveLabel(dlmi.Label.Text);
            // The label object still holds its text and position after removal, so the event can
            // report them.
            PMImage.LabelPositionEventArgs eargs =
                new PMImage.LabelPositionEventArgs(dlmi.Label.Text, dlmi.Label.XPos, dlmi.Label.YPos);
            dlmi.PMImage.OnLabelDeleted(eargs);
        }

		/// <summary>
		/// Does nothing unless the lock is held, so it is safe to call on every enter; restores the
		/// cursor saved in OnMouseEnter.
		/// </summary>
		protected void ReleaseLabelLock()
		{
			if (!enabled)
			{
				pmControl.NavCursor = prevCursor;
				prevCursor = null;
				pmControl.EnableEventHandlers();
				enabled = true;
			} // if
		} // ReleaseLabelLock()

		protected override void OnDrag(object sender, PInputEventArgs e)
		{
			base.OnDrag (sender, e);
			if (e.PickedNode is PMImage.PLabel)
			{
				PMImage.PLabel label = (e.PickedNode as PMImage.PLabel);
				PMImage image = label.PMImage;
				// Positions are fractions of the image size: a 20 pixel drag on a 400 wide image
				// adds 0.05.
				label.XPos += e.Delta.Width / image.ImageBounds.Width;
				label.YPos += e.Delta.Height / image.ImageBounds.Height;
				image.imageNode.UpdateLabelPosition(label);
			} // if
		} // OnDrag()

        // Private class created to allow a relevant label reference to be attached to the context menu (stored in a mi)
        internal class DeleteLabelMenuItem : System.Windows.Forms.MenuItem
        {
            /// <summary>
            /// Stored so the shared mi_Click handler knows which image and label to act on.
            /// </summary>
            private PMImage image;
            private PMImage.PLabel label;

            internal DeleteLabelMenuItem(string text, PMImage image, PMImage.PLabel label) : base(text)
            {
                this.image = image;
                this.label = label;
            }

            internal PMImage PMImage
            {
                get
                {
                    return image;
                }
                
            }

            internal PMImage.PLabel Label
            {
                get
                {
                    return label;
                }
            }
        }
	} // class LabelEventHandler
}
