using System;
using System.Drawing;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// A small window with a progress bar and a message, shown while long work runs on the UI
	/// thread (importing a library, writing metadata to the photos).
	/// </summary>
	public class FrmProgress : Form
	{
		private Label lblMessage;
		private ProgressBar progressBar;

		public FrmProgress()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblMessage = new Label();
			this.progressBar = new ProgressBar();
			this.SuspendLayout();
			this.lblMessage.Location = new Point(12, 12);
			this.lblMessage.Size = new Size(376, 20);
			this.progressBar.Location = new Point(12, 38);
			this.progressBar.Size = new Size(376, 20);
			this.ClientSize = new Size(400, 72);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.progressBar);
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Name = "FrmProgress";
			this.Text = Globals.SoftwareName;
			this.ResumeLayout(false);
		}

		public void SetProgress(int val, string msg)
		{
			progressBar.Value = val;
			lblMessage.Text = msg;
			// The work keeps the message loop busy, so both are repainted at once.
			progressBar.Refresh();
			lblMessage.Refresh();
		}
	}
}
