/*
 * Lists years, one row per year, keyed by year in a table. Each row's Tag holds an int that
 * AddYear raises and RemoveYear lowers. The shown count in column 1 is separate: ResetCount sets
 * it to either the Tag or zero, and CountYear raises it by one. Header clicks and ExternalSort
 * drive the ListViewColumnSorter, and Check and UnCheck set a flag so OnItemCheck skips inherited
 * handling.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using NeoPhotoMesaModel;

namespace NeoPhotoMesaView
{
	public class ListViewYear : ListViewCheckRefusal
	{
		public void ClearAll()
		{
			this.Items.Clear();
			this.yearList.Clear();
		}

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
		public int SortColumn
		{get{return col;}set{col=value;}}
		public SortOrder Order
		{get{return ord;}set{ord=value;}}

		public Hashtable YearList
		{get {return yearList;}}

		/// <summary>
		/// Keys are boxed ints that Hashtable compares with Equals, so Contains and lookups match
		/// by value.
		/// </summary>
		private Hashtable yearList=new Hashtable();
		bool ItemCheckByFunction=false;
		int col=0;
		SortOrder ord=SortOrder.None;

		public ListViewYear()
		{}
		public void ResetCount(bool full)
		{
			if(full)
			{
				foreach (ListViewItem lvi in this.Items)
				{
					// Shows the Tag counter, so a year added three times and removed once shows "
					// 2".
					lvi.SubItems[1].Text =String.Format("{0,5}",(int)lvi.Tag);
				}			
			}
			else
			{
				foreach (ListViewItem lvi in this.Items)
				{
					lvi.SubItems[1].Text =String.Format("{0,5}",0);
				}			
			}
		}

		public ListViewItem FindListViewItem(int year)
		{
			if(yearList.Contains(year))
				return (ListViewItem) yearList[year];
			return null;
		}

		/// <summary>
		/// The first call creates the row with Tag 1 and a shown count of 0. Each repeat only
		/// raises the Tag, so three calls for the same year give one row with Tag 3.
		/// </summary>
		public void AddYear(int year)
		{
			ListViewItem item;
			if(!yearList.Contains(year))
			{
				item=new ListViewItem(year.ToString());
				item.SubItems.Add(String.Format("{0,5}",0));
				item.Tag=1;
				Items.Add(item);
				yearList.Add(year,item);
			}
			else
			{
				ListViewItem lvi=(ListViewItem) yearList[year];
				if(lvi!=null)
				{
					int cnt=(int)lvi.Tag;
					lvi.Tag=++cnt;
				}
			}
		}

        /// <summary>
        /// Only lowers the Tag. The row stays even at 0, and unknown years are ignored.
        /// </summary>
        public void RemoveYear(int year)
        {
            if (yearList.Contains(year))
            {
                ListViewItem lvi = (ListViewItem)yearList[year];
                if (lvi != null)
                {
                    int cnt = (int)lvi.Tag;
                    lvi.Tag = --cnt;
                }
            }
        }

		public int[] GetCheckedItems()
		{
			return null;
		}

		/// <summary>
		/// The year must already have a row; otherwise the indexer returns null and the access
		/// throws. The padded text is parsed and rewritten one higher, so "    4" becomes "    5".
		/// </summary>
		public void CountYear(int year)
		{
			ListViewItem lvi=(ListViewItem) yearList[year];
			int count=Convert.ToInt32(lvi.SubItems[1].Text)+1;
			lvi.SubItems[1].Text =String.Format("{0,5}",count);
		}
		public void UnCheck()
		{
			ItemCheckByFunction=true;
			foreach (ListViewItem lvi in CheckedItems)
				lvi.Checked=false;
			ItemCheckByFunction=false;
		}
		public void Check(ListViewItem lvi)
		{
			if(lvi != null)
			{
				ItemCheckByFunction=true;
				lvi.Checked=true;
				ItemCheckByFunction=false;
			}
		}
		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			if(!ItemCheckByFunction)
				base.OnItemCheck(ice);
		}



		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			if(this.ListViewItemSorter!=null)
			{
				ListViewColumnSorter LVCS=(ListViewColumnSorter) this.ListViewItemSorter; 
				// Clicking the current sort column turns Ascending into Descending and anything
				// else into Ascending. Another column starts ascending, and the result is mirrored
				// into SortColumn and Order before Sort.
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
			// The headers have no trailing space, so the marker yields text such as "Count(+)".
			// Any order but Ascending gets "(-)", and col must be 0 or 1.
			this.Columns[0].Text = "Year";
			this.Columns[1].Text = "Count";
			this.Columns[col].Text += ((ord == SortOrder.Ascending) ? "(+)" : "(-)");
		}
	}
}
