using System;
using System.IO;
using System.Windows.Forms;
using Fenrofen.PhotoMesaControl;
using NeoPhotoMesaModel;

namespace NeoPhotoMesaView
{
	public partial class FrmPhotoMesa : System.Windows.Forms.Form
	{
		/// <summary>
		/// Name Filter of the Annotate tab: lstPeople keeps only the people whose name holds the
		/// typed text; an empty box shows everyone again. The rows stay in ListPeople meanwhile.
		/// </summary>
		private void txtPeopleSearch_TextChanged(object sender, EventArgs e)
		{
			string filter = txtPeopleSearch.Text.Trim().ToLower();
			lstPeople.BeginUpdate();
			foreach (ListViewItem item in lstPeople.ListPeople.Values)
			{
				PersonLabelInfo pli = (PersonLabelInfo)item.Tag;
				bool shown = filter == "" || (pli != null && pli.Text.ToLower().IndexOf(filter) >= 0);
				if (shown && item.ListView == null)
					lstPeople.Items.Add(item);
				else if (!shown && item.ListView != null)
					lstPeople.Items.Remove(item);
			}
			lstPeople.Sort();
			lstPeople.EndUpdate();
		}

		private void menuItemPMImageFullScreen_Click(object sender, EventArgs e)
		{
			ShowFullScreen(this.HilitedImage);
		}

		private void menuItemEditOpenFile_Click(object sender, EventArgs e)
		{
			if (this.pmControlThumbnails.SelectedImages.Count > 0)
			{
				this.edittedimage = this.pmControlThumbnails.SelectedImages[0];
				this.OpenImage(this.edittedimage.Path);
			}
		}

		/// <summary>
		/// Keeps Globals.HiresPhoto on the photo whose full-resolution image the control shows.
		/// </summary>
		private void pmControlThumbnails_HiresImageChanged(object sender, ImageEventArgs e)
		{
			if (e.Image != null && e.Image.HiresDisplayed)
				Globals.HiresPhoto = (PhotoInfo)e.Image.Tag;
			else
				Globals.HiresPhoto = null;
		}

		/// <summary>
		/// The program that had the photo open has ended (raised on a worker thread): the photo's
		/// data is read again when the file changed, and its thumbnails are rebuilt.
		/// </summary>
		private void process_Exited(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(process_Exited), new object[] { sender, e });
				return;
			}
			PMImage image = this.edittedimage;
			if (image != null)
			{
				PhotoInfo photo = (PhotoInfo)image.Tag;
				if (photo != null && File.Exists(photo.Path) && photo.ModifiedDate.ToString() != File.GetLastWriteTime(photo.Path).ToString())
					photo.GetPhotoMetaData(photo.Path);
				image.CreateThumbs();
				if (photo != null && Globals.CurrentPhoto == photo)
					photopanel.ShowPhoto(photo);
			}
		}
	}
}
