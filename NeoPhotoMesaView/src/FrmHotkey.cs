/*
 * Lets the user choose F2 to F9 for a person. The constructor fills the combo box,
 * InitializeHotkey sets the label and selection, and HotkeyIndex reads the choice back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// Picks the function key (F2 to F9) that tags the selected photos with a person.
	/// </summary>
	public class FrmHotkey : Form
	{
		private Label lblPerson;
		private ComboBox cmbHotkey;
		private Button btnOK;
		private Button btnCancel;

		public FrmHotkey()
		{
			InitializeComponent();
			for (int i = 2; i <= 9; i++)
				cmbHotkey.Items.Add("F" + i);
		}

		/// <summary>
		/// The chosen key as its number, 2 for F2 up to 9 for F9.
		/// </summary>
		public int HotkeyIndex
		{
			// Positions 0 to 7 hold F2 to F9, so 2 is added to the index. With nothing selected,
			// this returns 1.
			get { return cmbHotkey.SelectedIndex + 2; }
		}

		public void InitializeHotkey(int index, string personName)
		{
			lblPerson.Text = "Hotkey for " + personName;
			// index must be 2 to 9, since other values fall outside the combo box's items. For
			// example, 5 selects position 3, which is F5.
			cmbHotkey.SelectedIndex = index - 2;
		}

		private void InitializeComponent()
		{
			this.lblPerson = new Label();
			this.cmbHotkey = new ComboBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblPerson.Location = new Point(12, 12);
			this.lblPerson.Size = new Size(236, 20);
			this.cmbHotkey.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbHotkey.Location = new Point(12, 36);
			this.cmbHotkey.Size = new Size(80, 21);
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(92, 68);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(173, 68);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(260, 102);
			this.Controls.Add(this.lblPerson);
			this.Controls.Add(this.cmbHotkey);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Name = "FrmHotkey";
			this.Text = "Set People Hotkey";
			this.ResumeLayout(false);
		}
	}
}
