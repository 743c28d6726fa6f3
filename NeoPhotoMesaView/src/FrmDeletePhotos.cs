/*
 * Asks the user to confirm deleting photo files. Setting SelectedList refills the list box with
 * each thumbnail's path and rewrites the message with the count. The caller then reads
 * DialogResult.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Fenrofen.PhotoMesaControl;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// Asks whether the given photos are to be deleted from the disk. One instance is kept in
	/// Globals and reused; the list is filled again each time SelectedList is set.
	/// </summary>
	public class FrmDeletePhotos : Form
	{
		private Label lblMessage;
		private ListBox lstPhotos;
		private Button btnOK;
		private Button btnCancel;
		private ICollection selectedList;

		public FrmDeletePhotos()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The thumbnails (PMImage) whose files would be deleted.
		/// </summary>
		public ICollection SelectedList
		{
			get { return selectedList; }
			set
			{
				selectedList = value;
				lstPhotos.Items.Clear();
				// Every element must be a PMImage, or the cast in this foreach throws. A null
				// value also throws here.
				foreach (PMImage image in selectedList)
					lstPhotos.Items.Add(image.Path);
				// The count is taken from the list box after it is filled, so three photos give
				// "these 3 photo(s)".
				lblMessage.Text = "Do you want to delete these " + lstPhotos.Items.Count + " photo(s) from the disk ?";
			}
		}

		private void InitializeComponent()
		{
			this.lblMessage = new Label();
			this.lstPhotos = new ListBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblMessage.Location = new Point(12, 12);
			this.lblMessage.Size = new Size(416, 20);
			this.lstPhotos.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstPhotos.HorizontalScrollbar = true;
			this.lstPhotos.Location = new Point(12, 36);
			this.lstPhotos.Size = new Size(416, 160);
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(272, 206);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "Delete";
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(353, 206);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(440, 240);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.lstPhotos);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "FrmDeletePhotos";
			this.Text = "Delete Photos From Disk";
			this.ResumeLayout(false);
		}
	}
}
