/*
 * A caption dialog. Caption reads and writes the text box directly, so the caller sets it, shows
 * the form and reads it back after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// Edits the caption of one or more photos.
	/// </summary>
	public class FrmCaption : Form
	{
		private TextBox txtCaption;
		private Button btnOK;
		private Button btnCancel;

		public FrmCaption()
		{
			InitializeComponent();
		}

		public string Caption
		{
			get { return txtCaption.Text; }
			set { txtCaption.Text = value; }
		}

		private void InitializeComponent()
		{
			this.txtCaption = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.txtCaption.Location = new Point(12, 12);
			this.txtCaption.Size = new Size(300, 20);
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(156, 42);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(237, 42);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(324, 76);
			this.Controls.Add(this.txtCaption);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Name = "FrmCaption";
			this.Text = "Set Caption";
			this.ResumeLayout(false);
		}
	}
}
