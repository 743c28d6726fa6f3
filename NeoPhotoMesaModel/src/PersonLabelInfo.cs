/*
 * A Windows Forms label that stands for one person. Setting FirstName or LastName rebuilds Text as
 * first name, a space, then last name, or blank when both are empty, and PersonList uses that Text
 * as the person's key. Setting Count raises CountChanged, and Selected switches the background
 * between dark green and white. The constructors apply the label styling before the names, so each
 * Text change resizes an AutoSize label.
 */
using System;
using System.Drawing; 
using System.Windows.Forms;

namespace NeoPhotoMesaModel
{
	public class PersonLabelInfo : Label
	{
		private int id;
		private string firstName;
		private string lastName;
		private int count;
		private DateTime lastused;
		private DateTime firstused;
		private int hotkey;
		private bool selected;		

		public event EventHandler CountChanged;

		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string FirstName
		{
			get
			{
				return firstName;
			}
			set
			{
				firstName = value;
				
				// During construction lastName is still null, so this test fails and Text is
				// briefly first name plus a space until LastName is assigned; for example
				// ("Ann","Lee") gives "Ann " and then "Ann Lee".
				if ((firstName == "") && (lastName == ""))
				{
					this.Text = "";
					return;
				}

				this.Text = firstName + " " + lastName; 
			}
		}

		public string LastName
		{
			get
			{
				return lastName;
			}
			set
			{
				lastName = value;
				if ((firstName == "") && (lastName == ""))
				{
					this.Text = "";
					return;
				}

				this.Text = firstName + " " + lastName; 
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
			set
			{
				count = value; 

				OnCountChanged (new EventArgs());
			}
		}

		public DateTime LastUsed
		{
			get
			{
				return lastused;
			}
			set
			{
				lastused = value;
			}
		}

		public DateTime FirstUsed
		{
			get
			{
				return firstused;
			}
			set
			{
				firstused = value;
			}
		}

		public int Hotkey
		{
			get
			{
				return hotkey;
			}
			set
			{
				hotkey = value;
			}
		}

		public bool Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value; 
				
				if (selected)
				{
					this.BackColor = Color.DarkGreen;
				}

				else
				{
					this.BackColor = Color.White;
				}
			}
		}

		protected virtual void OnCountChanged (EventArgs e)
		{
			if (CountChanged != null)
			{
				CountChanged (this, e);
			}
		}

		// Mono sizes an AutoSize label only once it has a parent; the panels place labels by
		// their width before adding them.
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (AutoSize)
				Size = PreferredSize;
		}

		private void InitializeComponent()
		{
			this.AutoSize = true;
			this.BackColor = Color.White;	
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Size = new System.Drawing.Size(0, 19);
			this.TextAlign = System.Drawing.ContentAlignment.MiddleLeft; 
		}

		public PersonLabelInfo() : this ("","")
		{
		}

		public PersonLabelInfo(string first, string last)
		{
			InitializeComponent();
			this.FirstName = first; 
			this.LastName = last; 
			this.Count = 0;
			this.Hotkey = 0;
		}

		/// <summary>
		/// Copies only the names and Count; ID, Hotkey, Selected and both dates keep their
		/// defaults.
		/// </summary>
		public PersonLabelInfo(PersonLabelInfo PLI) 
		{
			InitializeComponent();
			this.FirstName = PLI.FirstName;
			this.LastName = PLI.LastName;
			this.Count = PLI.Count; 
		}
	}
}
