/*
 * List view with one row per distinct month string, found through a hashtable keyed by that
 * string. Each row's Tag holds a running total kept by AddMonth and RemoveMonth, while column 1
 * shows a count that ResetCount sets and CountMonth increments. Check and UnCheck set a flag so
 * item-check events they cause skip the base handler. Sorting goes through a ListViewColumnSorter
 * assigned as ListViewItemSorter, and col and ord mirror its column and order.
 */
using System;
using System.Windows.Forms;
using System.Collections;


namespace NeoPhotoMesaView
{
	/// <summary>
	/// Summary description for ListViewMonth.
	/// </summary>
	public class ListViewMonth : ListViewCheckRefusal
	{
		/// <summary>
		/// Maps each month string to its row, so every month appears at most once.
		/// </summary>
		private Hashtable monthList= new Hashtable();
		private bool ItemCheckByFunction = false;
		int col = 0;
		SortOrder ord = SortOrder.None;
		public ListViewMonth()
		{
		}
		public void ClearAll()
		{
			this.Items.Clear();
			monthList.Clear();
		}
		
		/// <summary>
		/// With full set, column 1 shows each row's Tag right-aligned to width 5 (7 becomes "
		/// 7"); otherwise it shows 0.
		/// </summary>
		public void ResetCount(bool full)
		{
			if (full)
			{
				foreach(ListViewItem lvi in this.Items)
					lvi.SubItems[1].Text = string.Format("{0,5}", (int)lvi.Tag);
			}
			else
			{
				foreach(ListViewItem lvi in this.Items)
					lvi.SubItems[1].Text = string.Format("{0,5}", 0);
			}
		}

		public void ExternalSort(int col, SortOrder ord)
		{
			if (this.ListViewItemSorter != null)
			{
				ListViewColumnSorter LVCS = (ListViewColumnSorter)this.ListViewItemSorter;
				LVCS.SortColumn = col;
				LVCS.Order = ord;
				this.ChangeColumnName(col, ord);
				this.SortColumn = col;
				this.Order = ord;
				this.Sort();
			}
		}

		public int SortColumn
		{
			get {return(col);}
			set {col = value;}
		}
		public SortOrder Order
		{
			get {return(ord);}
			set {ord = value;}
		}
		public Hashtable MonthList
		{
			get {return (monthList);}
		}


		
		public ListViewItem FindListViewItem(string month)
		{
			if (monthList.Contains(month))
				return (ListViewItem)monthList[month];
			else
				return null;
		}

		/// <summary>
		/// A new month gets Tag 1 and a displayed count of 0; a repeated month only increments Tag.
		/// </summary>
		public void AddMonth (string month)
		{
			if (!monthList.Contains(month))
			{
				ListViewItem lvi = new ListViewItem(month);
				lvi.SubItems.Add(string.Format("{0,5}", 0));
				lvi.Tag = 1;
				this.Items.Add(lvi);
				monthList.Add(month, lvi);
			}
			else
			{
				ListViewItem lvi = (ListViewItem)monthList[month];
				if (lvi != null)
				{
					int tag = (int)lvi.Tag;
					lvi.Tag = ++tag;
				}
			}

		}

		/// <summary>
		/// Only decrements Tag; the row stays in the list even when the total reaches zero.
		/// </summary>
		public void RemoveMonth (string month)
		{
			if (monthList.Contains(month))
			{
				ListViewItem lvi = (ListViewItem)monthList[month];
				if (lvi != null)
				{
					int tag = (int)lvi.Tag;
					lvi.Tag = --tag;
				}
			}

		}

		public string[] GetCheckedItems()
		{
			return null;
		}

		/// <summary>
		/// Reads the displayed count back from its padded text, adds one and pads it again to width
		/// 5.
		/// </summary>
		public void CountMonth(string month)
		{
			ListViewItem lvi = (ListViewItem)monthList[month];
			int cnt = Convert.ToInt32(lvi.SubItems[1].Text) + 1;
			lvi.SubItems[1].Text = string.Format("{0,5}", cnt);
		}

		public void UnCheck()
		{
			// The flag stays set while items are unchecked, so OnItemCheck skips the base handler
			// for these changes.
			ItemCheckByFunction = true;
			foreach(ListViewItem lvi in this.CheckedItems)
			{
				lvi.Checked = false;
			}
			ItemCheckByFunction = false;
		}

		public void Check(ListViewItem lvi)
		{
			if (lvi != null)
			{
				ItemCheckByFunction = true;
				lvi.Checked = true;
				ItemCheckByFunction = false;
			}
		}

		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			if (!ItemCheckByFunction)
				base.OnItemCheck(ice);
		}

		protected override void OnColumnClick(ColumnClickEventArgs e) 
		{
			if (this.ListViewItemSorter != null)
			{
				ListViewColumnSorter LVCS = (ListViewColumnSorter)this.ListViewItemSorter;
				// Clicking the sorted column again switches Ascending to Descending and any other
				// order to Ascending; a different column always starts Ascending.
				if (e.Column == LVCS.SortColumn)
				{
					if (LVCS.Order == SortOrder.Ascending)
					{
						LVCS.Order = SortOrder.Descending;
						ChangeColumnName(e.Column, SortOrder.Descending);
					}
					else
					{
						LVCS.Order = SortOrder.Ascending;
						ChangeColumnName(e.Column, SortOrder.Ascending);
					}
				}
				else
				{
					LVCS.SortColumn = e.Column;
					LVCS.Order = SortOrder.Ascending;
					ChangeColumnName(e.Column, SortOrder.Ascending);
				}
				this.SortColumn = LVCS.SortColumn;
				this.Order = LVCS.Order;
				this.Sort();
			}
			base.OnColumnClick(e);
		}

		/// <summary>
		/// Both headers are reset before the marker is appended, so only one header carries "(+)"
		/// or "(-)"; this needs at least two columns and col of 0 or 1.
		/// </summary>
		private void ChangeColumnName(int col, SortOrder ord)
		{
			this.Columns[0].Text = "Month";
			this.Columns[1].Text = "Count";
			this.Columns[col].Text += (ord == SortOrder.Ascending ? "(+)" : "(-)");
		}
	}
}
