/*
 * Prints a list of image files. InitializePrint stores and lists the paths, and Print... opens the
 * print dialog. The PrintDocument then raises BeginPrint once and PrintPage for each page, with
 * pageIndex walking through paths.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace NeoPhotoMesaPrint
{
	/// <summary>
	/// Prints the given photos, one to a page, each fitted to the page's margins.
	/// </summary>
	public class FrmPrint : Form
	{
		private ListBox lstPhotos;
		private Button btnPrint;
		private Button btnCancel;
		private PrintDocument printDocument;
		private string[] paths;
		private int pageIndex;

		public FrmPrint()
		{
			InitializeComponent();
		}

		public void InitializePrint(string[] paths)
		{
			this.paths = paths;
			lstPhotos.Items.Clear();
			foreach (string path in this.paths)
				lstPhotos.Items.Add(path);
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			PrintDialog dialog = new PrintDialog();
			dialog.Document = printDocument;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				printDocument.Print();
				// The form closes with OK only after printing. Cancelling the print dialog leaves
				// it open.
				this.DialogResult = DialogResult.OK;
			}
			dialog.Dispose();
		}

		private void printDocument_BeginPrint(object sender, PrintEventArgs e)
		{
			// Reset for each print job, so printing again starts from the first path.
			pageIndex = 0;
		}

		private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
			using (Image image = Image.FromFile(paths[pageIndex]))
			{
				Rectangle area = e.MarginBounds;
				// The smaller ratio keeps the whole image inside the margins at its own aspect. A
				// 4000x3000 image in a 650x900 area gives scale 0.1625, which is 650x487.
				float scale = Math.Min((float)area.Width / image.Width, (float)area.Height / image.Height);
				int w = (int)(image.Width * scale);
				int h = (int)(image.Height * scale);
				// This centres the image: with the example above, (900-487)/2 = 206 pixels are
				// left above it.
				e.Graphics.DrawImage(image, area.X + (area.Width - w) / 2, area.Y + (area.Height - h) / 2, w, h);
			}
			pageIndex++;
			// Pages keep coming until every path has been printed.
			e.HasMorePages = pageIndex < paths.Length;
		}

		private void InitializeComponent()
		{
			this.lstPhotos = new ListBox();
			this.btnPrint = new Button();
			this.btnCancel = new Button();
			this.printDocument = new PrintDocument();
			this.SuspendLayout();
			this.lstPhotos.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstPhotos.HorizontalScrollbar = true;
			this.lstPhotos.Location = new Point(12, 12);
			this.lstPhotos.Size = new Size(376, 180);
			this.btnPrint.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnPrint.Location = new Point(232, 202);
			this.btnPrint.Size = new Size(75, 23);
			this.btnPrint.Text = "Print...";
			this.btnPrint.Click += new EventHandler(this.btnPrint_Click);
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(313, 202);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.printDocument.BeginPrint += new PrintEventHandler(this.printDocument_BeginPrint);
			this.printDocument.PrintPage += new PrintPageEventHandler(this.printDocument_PrintPage);
			this.AcceptButton = this.btnPrint;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(400, 236);
			this.Controls.Add(this.lstPhotos);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "FrmPrint";
			this.Text = "Print Photos";
			this.ResumeLayout(false);
		}
	}
}
