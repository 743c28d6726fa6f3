/*
 * Shows the About dialog. The labels are laid out once, and OnLoad fills them from Globals each
 * time the dialog opens. Enter and Esc both close it through the single OK button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// Help > About: the program's name, version, company and serial number.
	/// </summary>
	public class FrmAbout : Form
	{
		private Label lblName;
		private Label lblVersion;
		private Label lblCompany;
		private Label lblSerial;
		private Button btnOK;

		public FrmAbout()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblName = new Label();
			this.lblVersion = new Label();
			this.lblCompany = new Label();
			this.lblSerial = new Label();
			this.btnOK = new Button();
			this.SuspendLayout();
			this.lblName.Font = new Font(this.Font.FontFamily, 14F, FontStyle.Bold);
			this.lblName.Location = new Point(16, 16);
			this.lblName.Size = new Size(300, 28);
			this.lblVersion.Location = new Point(16, 52);
			this.lblVersion.Size = new Size(300, 20);
			this.lblCompany.Location = new Point(16, 76);
			this.lblCompany.Size = new Size(300, 20);
			this.lblSerial.Location = new Point(16, 100);
			this.lblSerial.Size = new Size(300, 20);
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(241, 132);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnOK;
			this.ClientSize = new Size(332, 168);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblCompany);
			this.Controls.Add(this.lblSerial);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "FrmAbout";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The texts are read from Globals each time the dialog opens.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			this.Text = "About " + Globals.SoftwareName;
			lblName.Text = Globals.SoftwareName;
			lblVersion.Text = "Version " + Globals.SoftwareVersion;
			lblCompany.Text = Globals.CompanyName;
			lblSerial.Text = "Serial number: " + Globals.SerialNumber;
			// The texts are set before base.OnLoad, so any Load handler already sees them filled.
			base.OnLoad(e);
		}
	}
}
