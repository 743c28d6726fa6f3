/*
 * Shows people as rows of first name, last name and a right-aligned count, and keeps a table from
 * each person's Text to their row so that add, find, rename and count calls reach a row without
 * scanning. Counts live only in the row text: they are reset from each person's Count or to zero,
 * then raised by parsing the shown number and adding one. Header clicks and ExternalSort both
 * drive the ListViewColumnSorter, the header markers and the mirrored SortColumn and Order before
 * calling Sort. Check and UnCheck raise a flag so OnItemCheck skips the inherited handling.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using NeoPhotoMesaModel;

namespace NeoPhotoMesaView
{
	public class ListViewPeople : ListViewCheckRefusal
	{
		public void ClearAll()
		{
			this.Items.Clear();
			this.listPeople.Clear();
		}

		/// <summary>
		/// Applies the given column and order to the sorter, the headers and SortColumn/Order, then
		/// sorts. With no sorter set nothing changes, not even the properties.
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
		public int SortColumn
		{get{return col;}set{col=value;}}
		public SortOrder Order
		{get{return ord;}set{ord=value;}}

		public Hashtable ListPeople
		{get {return listPeople;}}

		/// <summary>
		/// Maps PLI.Text to its ListViewItem, one entry per row added by AddPerson. Items and this
		/// table are changed together in ClearAll and RemovePerson so that lookups never return
		/// rows that are no longer shown.
		/// </summary>
		private Hashtable listPeople=new Hashtable();
		/// <summary>
		/// True only while Check or UnCheck sets Checked, so OnItemCheck can tell those changes
		/// from the user's.
		/// </summary>
		bool ItemCheckByFunction=false;
        int col = 0;
        SortOrder ord = SortOrder.None;

        public ListViewPeople()
		{}
        /// <summary>
        /// Moves the listed people to the top in list order, and the rest keep their previous
        /// relative order. Walking backwards and inserting at index 0 leaves the first entry first.
        /// Example: for rows A,B,C,D and list C,A, A goes to the front (A,B,C,D), then C does
        /// (C,A,B,D). People without a row are skipped.
        /// </summary>
        public void ManualSort(ArrayList orderlist)
        {
            if (orderlist != null)
            {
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
        public void AddPerson(PersonLabelInfo PLI)
        {
            // Null people and people whose Text is already listed are ignored, so adding twice
            // leaves one row.
            if ((PLI != null) && (!listPeople.Contains(PLI.Text)))
            {
                ListViewItem item = new ListViewItem(PLI.FirstName);
                item.SubItems.Add(PLI.LastName);
                // "{0,5}" right-aligns the number in five characters, so 12 becomes "   12".
                // Convert.ToInt32 accepts the leading spaces when counts are read back.
                item.SubItems.Add(String.Format("{0,5}", PLI.Count));
                item.Tag = PLI;
                Items.Add(item);
                listPeople.Add(PLI.Text, item);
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
            if ((PLI != null) && (this.listPeople.Contains(PLI.Text)))
            {
                ListViewItem item = (ListViewItem)this.listPeople[PLI.Text];
                if (item != null)
                    this.Items.Remove(item);
                this.listPeople.Remove(PLI.Text);
            }
        }
		public void ResetCount(bool full)
		{
			if(full)
			{
				foreach (ListViewItem lvi in this.Items)
				{
					// A row whose Tag is null shows 0 instead of failing.
					PersonLabelInfo pli=(PersonLabelInfo) lvi.Tag;
					lvi.SubItems[2].Text =String.Format("{0,5}",(pli==null)?0:pli.Count);
				}			
			}
			else
			{
				foreach (ListViewItem lvi in this.Items)
				{
					lvi.SubItems[2].Text =String.Format("{0,5}",0);
				}			
			}
		}
		public void UpdateCount(PersonLabelInfo PLI)
		{
			if((PLI!=null)&&(listPeople.Contains(PLI.Text)))
			{
				ListViewItem lvi=(ListViewItem) listPeople[PLI.Text];
				// Reads the count back from the padded text, so "    3" parses to 3 and is written
				// back as "    4".
				int pcount=Convert.ToInt32(lvi.SubItems[2].Text);
				pcount++;
				lvi.SubItems[2].Text =String.Format("{0,5}",pcount);
			}	
		}

		public void UpdateCount(ICollection PLIList)
		{
			// Every element must be a PersonLabelInfo, or the foreach cast throws.
			foreach(PersonLabelInfo pli in PLIList)
				UpdateCount(pli);
		}

        public void UpdatePerson(PersonLabelInfo PLI, string prevname, bool updatecount)
        {
            // Re-keys the row from prevname to PLI.Text so that later lookups by the new name find
            // it. PLI.Text must not already key another row, or Hashtable.Add throws.
            if ((PLI != null) && (listPeople.Contains(prevname)))
            {
                ListViewItem lvi = (ListViewItem)listPeople[prevname];
                listPeople.Remove(prevname);
                if (lvi != null)
                {
                    lvi.Text = PLI.FirstName;
                    lvi.SubItems[1].Text = PLI.LastName;
                    if (updatecount)
                        lvi.SubItems[2].Text = String.Format("{0,5}", PLI.Count);
                    listPeople.Add(PLI.Text, lvi);
                }
            }
        }
        /// <summary>
        /// Elements are PersonLabelInfoWrapper objects. The Hashtable indexer gives null for a
        /// person without a row, so such people are skipped.
        /// </summary>
        public void CountPeople(ArrayList peoplelist)
        {
            PersonLabelInfo pli;
            ListViewItem lvi;
            int pcount;
            foreach (PersonLabelInfoWrapper plw in peoplelist)
            {
                pli = plw.PLI;
                lvi = (ListViewItem)listPeople[pli.Text];
                if (lvi != null)
                {
                    pcount = Convert.ToInt32(lvi.SubItems[2].Text) + 1;
                    lvi.SubItems[2].Text = String.Format("{0,5}", pcount);
                }
            }
        }
        public void UpdateSearchPeopleCount(ICollection photolist)
        {
            // Counts are zeroed first, so the totals reflect only these photos. For example, two
            // photos that both contain one person leave that person at "    2" and everyone else
            // at "    0".
            ResetCount(false);
            foreach (PhotoInfo pInfo in photolist)
            {
                if (pInfo.GetPeopleCount > 0)
                {
                    CountPeople(pInfo.GetPeople);
                }
            }
        }

        public ArrayList GetCheckedItems()
        {
            ArrayList arr = new ArrayList();
            foreach (ListViewItem lvi in Items)
            {
                if (lvi.Checked && (!arr.Contains(lvi)))
                    arr.Add(lvi);
            }
            return arr;
        }
        public void UnCheck()
        {
            ItemCheckByFunction = true;
            foreach (ListViewItem lvi in CheckedItems)
                lvi.Checked = false;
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
        /// <summary>
        /// Skips the inherited handling while the flag is set, so the ItemCheck event is not raised
        /// from this path for changes made by Check or UnCheck.
        /// </summary>
        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            if (!ItemCheckByFunction)
                base.OnItemCheck(ice);
        }

		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			// Clicking the current sort column flips it: Ascending becomes Descending, and any
			// other order becomes Ascending. Clicking another column sorts it ascending. Example:
			// with Count ascending, a click on Count shows "Count (-)", and a later click on First
			// Name shows "First Name (+)".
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
					LVCS.SortColumn = e.Column;LVCS.Order = SortOrder.Ascending;
					this.ChangeColumnName(e.Column,SortOrder.Ascending);
				}
				this.SortColumn=LVCS.SortColumn;this.Order=LVCS.Order;
				this.Sort();
			}
			// base runs after Sort, so ColumnClick listeners see the reordered rows.
			base.OnColumnClick(e);
		}

		private void ChangeColumnName(int col,SortOrder ord)
		{
			// Every header is reset first so that only the sorted column carries a marker. The
			// trailing space gives text such as "Count (+)", and any order other than Ascending
			// gets "(-)". There must be at least three columns.
			this.Columns[0].Text = "First Name ";
			this.Columns[1].Text = "Last Name ";
			this.Columns[2].Text = "Count ";
			this.Columns[col].Text += ((ord == SortOrder.Ascending) ? "(+)" : "(-)");
		}
	}
}
