/*
 * Shows people for annotation as rows of first name, last name, padded count, last-used time and
 * hotkey label, with a table from each person's Text to their row through which every lookup,
 * update and removal goes. The hotkeys array ties slots 2 to 9 to F2 through F9. SetHotKey assigns
 * a person to a slot, clears the previous holder's Hotkey and refreshes both rows, and
 * GetHotkeyPerson maps a pressed key back to that slot's person. Column clicks drive the
 * ListViewColumnSorter, while ManualSort switches the order to None before moving rows. Dragging
 * from a selection starts a copy drag.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using NeoPhotoMesaModel;


namespace NeoPhotoMesaView
{
	public class ListViewPeopleAnnotation : ListViewCheckRefusal
	{
		public Hashtable ListPeople
		{get {return listPeople;}}
		
		public void ClearAll()
		{
			this.Items.Clear();
			this.listPeople.Clear();
			for(int i=0;i< 13 ;i++)
				hotkeys[i]=null;
		}

		private Hashtable listPeople=new Hashtable();
		bool ItemCheckByFunction=false;
		/// <summary>
		/// Thirteen slots indexed by hotkey number. SetHotKey only writes slots 2 to 9, matching F2
		/// to F9, and ClearAll empties all of them.
		/// </summary>
		private object[] hotkeys=new object[13];

		public ListViewPeopleAnnotation()
		{}

		public void AddPerson(PersonLabelInfo PLI)
		{
			if((PLI!=null)&&(!listPeople.Contains(PLI.Text)))
			{
				ListViewItem item=new ListViewItem(PLI.FirstName);
				item.SubItems.Add(PLI.LastName);
				item.SubItems.Add(String.Format("{0,5}",PLI.Count));
				// Last-used time as month/day/two-digit year and 24-hour time.
				item.SubItems.Add(PLI.LastUsed.ToString("MM/dd/yy HH:mm"));
				// Hotkey 0 means none and shows blank. Otherwise the number is padded to two
				// characters, so 5 shows "F 5".
				item.SubItems.Add((PLI.Hotkey==0)?"":"F"+String.Format("{0,2}",PLI.Hotkey));
				item.Tag=PLI;
				Items.Add(item);
				// The new row becomes the only selection and is scrolled into view.
				foreach (ListViewItem p in this.SelectedItems)
					p.Selected=false;
				this.SelectedItems.Clear();
				item.Selected=true;
				item.EnsureVisible();
				listPeople.Add(PLI.Text,item);
			}
		}

		public ListViewItem FindListViewItem(PersonLabelInfo PLI)
		{
			if((PLI!=null)&&(listPeople.Contains(PLI.Text)))
				return (ListViewItem) listPeople[PLI.Text];
			return null;
		}

		public void RemovePerson(PersonLabelInfo PLI)
		{
			if((PLI!=null)&&(this.listPeople.Contains(PLI.Text)))
			{
				ListViewItem item=(ListViewItem) this.listPeople[PLI.Text];
				if (item!=null)
					this.Items.Remove(item);
				this.listPeople.Remove(PLI.Text);
			}	
		}

		/// <summary>
		/// Refreshes all five columns of the row found under the person's current Text. If the Text
		/// has changed, nothing is found under the new name, and the two-argument overload is the
		/// one that re-keys the row.
		/// </summary>
		public void UpdatePerson(PersonLabelInfo PLI)
		{
			if((PLI!=null)&&(listPeople.Contains(PLI.Text)))
			{
				ListViewItem lvi=(ListViewItem) listPeople[PLI.Text];
				if (lvi!=null)
				{
					lvi.Text=PLI.FirstName;
					lvi.SubItems[1].Text=PLI.LastName;
					lvi.SubItems[2].Text=String.Format("{0,5}",PLI.Count);
					lvi.SubItems[3].Text=PLI.LastUsed.ToString("MM/dd/yy HH:mm");
					lvi.SubItems[4].Text=(PLI.Hotkey==0)?"":"F"+String.Format("{0,2}",PLI.Hotkey);
				}
			}	
		}
		/// <summary>
		/// Refreshes the row like the overload above, but finds it under prevname and re-keys it to
		/// PLI.Text. PLI.Text must not already key another row, or Hashtable.Add throws.
		/// </summary>
		public void UpdatePerson(PersonLabelInfo PLI, string prevname)
		{
			if((PLI!=null)&&(listPeople.Contains(prevname)))
			{
				ListViewItem lvi=(ListViewItem) listPeople[prevname];
				listPeople.Remove(prevname);
				if (lvi!=null)
				{
					lvi.Text=PLI.FirstName;
					lvi.SubItems[1].Text=PLI.LastName;
					lvi.SubItems[2].Text=String.Format("{0,5}",PLI.Count);
					lvi.SubItems[3].Text=PLI.LastUsed.ToString("MM/dd/yy HH:mm");
					lvi.SubItems[4].Text=(PLI.Hotkey==0)?"":"F"+String.Format("{0,2}",PLI.Hotkey);
					listPeople.Add(PLI.Text,lvi);
				}
			}	
		}
		/// <summary>
		/// Clicking the current sort column turns Ascending into Descending, and any other order,
		/// including None after ManualSort, into Ascending. Clicking another column starts it
		/// ascending. The new state is copied to SortColumn and Order before Sort, and base runs
		/// last.
		/// </summary>
		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			if(this.ListViewItemSorter!=null)
			{
				ListViewColumnSorter LVCS=(ListViewColumnSorter) this.ListViewItemSorter; 
				if(e.Column == LVCS.SortColumn)
					// Reverse the current sort direction for this column.
				{
					if (LVCS.Order == SortOrder.Ascending)
					{
						LVCS.Order = SortOrder.Descending;
						this.ChangeColumnName(e.Column,SortOrder.Descending);
					}
					else
					{
						LVCS.Order = SortOrder.Ascending;
						this.ChangeColumnName(e.Column,SortOrder.Ascending);
					}
				}
				else
				{
					LVCS.SortColumn = e.Column;
					LVCS.Order = SortOrder.Ascending;
					this.ChangeColumnName(e.Column,SortOrder.Ascending);
				}
				this.SortColumn=LVCS.SortColumn;
				this.Order=LVCS.Order;
				this.Sort();
			}
			base.OnColumnClick(e);
		}

		private void ChangeColumnName(int col,SortOrder ord)
		{
			this.Columns[0].Text = "First Name ";
			this.Columns[1].Text = "Last Name ";
			this.Columns[2].Text = "Count ";
			this.Columns[3].Text = "Last Used ";
			this.Columns[4].Text = "Hotkey ";
			// With None every header is reset and none gets a marker, which is how ManualSort
			// shows that no column order applies.
			if(ord != SortOrder.None)
				this.Columns[col].Text += ((ord == SortOrder.Ascending) ? "(+)" : "(-)");
		}

		/// <summary>
		/// Client coordinates of the last mouse press; the drag threshold is measured from here.
		/// </summary>
		Point PeopleDragStart;
		protected override void OnMouseDown(MouseEventArgs e)
		{
			PeopleDragStart = new Point(e.X, e.Y);
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e) 
		{ 
			// A drag starts only with a button held, a selection present and a move of at least 4
			// pixels on either axis; a move of 3 right and 2 down is ignored. The early returns
			// also skip base.OnMouseMove.
			if (e.Button == MouseButtons.None) 
				return; 

			if (SelectedItems.Count ==0)
				return; 

			if 	(Math.Abs(e.X-PeopleDragStart.X)<4 && 
				Math.Abs(e.Y-PeopleDragStart.Y)<4)
				return; 
			// The drag data is only the string "Person", not the selected people. DoDragDrop
			// returns when the drag ends, and only then does base.OnMouseMove run.
			DoDragDrop("Person",DragDropEffects.Copy); 
			base.OnMouseMove(e); 
		} 

		public void UnCheck()
		{
			ItemCheckByFunction=true;
			foreach (ListViewItem lvi in CheckedItems)
				lvi.Checked=false;
			ItemCheckByFunction=false;
		}
	
		/// <summary>
		/// Checks the row without the inherited check handling; a null or unknown person changes
		/// nothing.
		/// </summary>
		public void Check(PersonLabelInfo PLI)
		{
			if((PLI!=null)&&(listPeople.Contains(PLI.Text)))
			{
				ListViewItem lvi=(ListViewItem) listPeople[PLI.Text];
				if(lvi!=null)
				{
					ItemCheckByFunction=true;
					lvi.Checked=true;
					ItemCheckByFunction=false;
				}
			}
		}
		
		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			if(!ItemCheckByFunction)
				base.OnItemCheck(ice);
		}

		/// <summary>
		/// Makes this person's row the single selection and scrolls to it. The Hashtable indexer
		/// returns null for an unknown person, so that case does nothing.
		/// </summary>
		public void SelectPerson(PersonLabelInfo PLI)
		{
			if(PLI!=null)
			{
				ListViewItem lvi=(ListViewItem) listPeople[PLI.Text];
				if(lvi!=null)
				{
					foreach(ListViewItem item in SelectedItems)
						item.Selected=false;
					SelectedItems.Clear();

					lvi.Selected=true;
					lvi.EnsureVisible();	
				}
			}
		}
		/// <summary>
		/// Returns the first free slot from 2 to 9. When all eight are taken it returns 2, so
		/// assigning that slot replaces the current F2 person.
		/// </summary>
		public int GetAvailableHotkeyIndex()
		{
			for (int i=2;i<10;i++)
			{
				if(hotkeys[i]==null)
					return i;
			}
			return 2;
		}
		/// <summary>
		/// Indices outside 2 to 9 are ignored. A null person empties the slot without changing the
		/// old holder's Hotkey. Otherwise any existing holder gets Hotkey 0 and its row refreshed,
		/// then the new person takes the index and its row shows, for example, "F 3".
		/// </summary>
		public void SetHotKey(int index,PersonLabelInfo PLI)
		{
			if(index >= 2 && index <= 9)
			{
				if(PLI==null)
				{
					hotkeys[index]=null;
					return;
				}
				if(hotkeys[index]==null)
					hotkeys[index]=PLI;
				else
				{
					PersonLabelInfo pli=(PersonLabelInfo) hotkeys[index];
					pli.Hotkey=0;
					hotkeys[index]=PLI;
					UpdatePerson(pli);
				}
				PLI.Hotkey=index;
				UpdatePerson(PLI);
			}
		}

		/// <summary>
		/// F2 through F9 map to slots 2 to 9. Any other key leaves index 0 and returns null, and a
		/// free slot also yields null.
		/// </summary>
		public PersonLabelInfo GetHotkeyPerson(Keys keycode)
		{
			int index=0;
			switch(keycode)
			{
			case Keys.F5:
				index=5;break;
			case Keys.F6:
				index=6;break;
			case Keys.F7:
				index=7;break;
			case Keys.F8:
				index=8;break;
			case Keys.F9:
				index=9;break;
			case Keys.F2:
				index=2;break;
			case Keys.F3:
				index=3;break;
			case Keys.F4:
				index=4;
				break;
			}

			if(index==0)
				return null;
			else
				return (PersonLabelInfo) hotkeys[index];

		}

		/// <summary>
		/// Sets the column and order on the sorter, the headers and SortColumn/Order, then sorts;
		/// with no sorter nothing happens. Passing None resets the headers without a marker.
		/// </summary>
		public void ExternalSort(int col,SortOrder ord)
		{
			if(this.ListViewItemSorter!=null)
			{
				ListViewColumnSorter LVCS=(ListViewColumnSorter) this.ListViewItemSorter; 
				LVCS.SortColumn=col;
				LVCS.Order=ord;
				ChangeColumnName(col,ord);
				this.SortColumn=col;this.Order=ord;
				this.Sort();
			}

		}

        /// <summary>
        /// First sets the order to None and clears the header markers. It then moves the listed
        /// people to the top in list order by walking backwards and inserting at 0, so rows A,B,C
        /// with list C,A become C,A,B. Listed people without a row are skipped.
        /// </summary>
        public void ManualSort(ArrayList orderlist)
        {
            if (orderlist != null)
            {
                if (this.ListViewItemSorter != null)
                {
                    ListViewColumnSorter LVCS = (ListViewColumnSorter)this.ListViewItemSorter;
                    LVCS.Order = SortOrder.None;
                    this.ChangeColumnName(LVCS.SortColumn, LVCS.Order);
                    this.Order = SortOrder.None;
                }
                for (int i = orderlist.Count - 1; i >= 0; i--)
                {
                    PersonLabelInfo pli = (PersonLabelInfo)orderlist[i];
                    ListViewItem lvi = this.FindListViewItem(pli);
                    if (lvi != null)
                    {
                        this.Items.Remove(lvi);
                        this.Items.Insert(0, lvi);
                    }
                }
            }
        }
	
		int col=0;
		SortOrder ord=SortOrder.None;
		public int SortColumn
		{get{return col;}set{col=value;}}
		public SortOrder Order
		{get{return ord;}set{ord=value;}}

	}
}
