/*
 * Edits one DateTime with two pickers. The caller sets CreationDate, shows the dialog and reads
 * the value back after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// Sets the date and time a photo was taken.
	/// </summary>
	public class FrmDateTime : Form
	{
		private DateTimePicker pickerDate;
		private DateTimePicker pickerTime;
		private Button btnOK;
		private Button btnCancel;

		public FrmDateTime()
		{
			InitializeComponent();
		}

		public DateTime CreationDate
		{
			// The date part comes from pickerDate and the time of day from pickerTime. A day D in
			// one and 14:30:05 in the other give D at 14:30:05.
			get { return pickerDate.Value.Date + pickerTime.Value.TimeOfDay; }
			set
			{
				// Both pickers get the full value, and each shows only its own part.
				pickerDate.Value = value;
				pickerTime.Value = value;
			}
		}

		private void InitializeComponent()
		{
			this.pickerDate = new DateTimePicker();
			this.pickerTime = new DateTimePicker();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.pickerDate.Format = DateTimePickerFormat.Long;
			this.pickerDate.Location = new Point(12, 12);
			this.pickerDate.Size = new Size(200, 20);
			this.pickerTime.Format = DateTimePickerFormat.Time;
			this.pickerTime.ShowUpDown = true;
			this.pickerTime.Location = new Point(12, 40);
			this.pickerTime.Size = new Size(120, 20);
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(56, 72);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(137, 72);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(224, 106);
			this.Controls.Add(this.pickerDate);
			this.Controls.Add(this.pickerTime);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Name = "FrmDateTime";
			this.Text = "Change Date";
			this.ResumeLayout(false);
		}
	}
}
