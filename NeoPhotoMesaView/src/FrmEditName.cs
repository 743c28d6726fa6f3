/*
 * Edits a person's first and last name. FirstName and LastName read and write the text boxes
 * directly, so the caller sets them, shows the dialog and reads them back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// Renames a person: first and last name.
	/// </summary>
	public class FrmEditName : Form
	{
		private Label lblFirst;
		private Label lblLast;
		private TextBox txtFirst;
		private TextBox txtLast;
		private Button btnOK;
		private Button btnCancel;

		public FrmEditName()
		{
			InitializeComponent();
		}

		public string FirstName
		{
			get { return txtFirst.Text; }
			set { txtFirst.Text = value; }
		}

		public string LastName
		{
			get { return txtLast.Text; }
			set { txtLast.Text = value; }
		}

		private void InitializeComponent()
		{
			this.lblFirst = new Label();
			this.lblLast = new Label();
			this.txtFirst = new TextBox();
			this.txtLast = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblFirst.Location = new Point(12, 15);
			this.lblFirst.Size = new Size(70, 20);
			this.lblFirst.Text = "First Name";
			this.txtFirst.Location = new Point(88, 12);
			this.txtFirst.Size = new Size(160, 20);
			this.lblLast.Location = new Point(12, 43);
			this.lblLast.Size = new Size(70, 20);
			this.lblLast.Text = "Last Name";
			this.txtLast.Location = new Point(88, 40);
			this.txtLast.Size = new Size(160, 20);
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(92, 72);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(173, 72);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(260, 106);
			this.Controls.Add(this.lblFirst);
			this.Controls.Add(this.txtFirst);
			this.Controls.Add(this.lblLast);
			this.Controls.Add(this.txtLast);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Name = "FrmEditName";
			this.Text = "Edit Name";
			this.ResumeLayout(false);
		}
	}
}
