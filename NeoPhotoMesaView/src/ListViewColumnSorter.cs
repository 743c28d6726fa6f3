using System;
using System.Collections;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// This class is an implementation of the 'IComparer' interface.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		/// <summary>
		/// Specifies the column to be sorted
		/// </summary>
		private int ColumnToSort;
		/// <summary>
		/// Specifies the order in which to sort (i.e. 'Ascending').
		/// </summary>
		private SortOrder OrderOfSort;
		/// <summary>
		/// Case insensitive comparer object
		/// </summary>
		private CaseInsensitiveComparer ObjectCompare;
		/// <summary>
		/// "Month" and "PeopleAnnotation" turn on special compare keys. Any other value compares
		/// the cell text unchanged.
		/// </summary>
		private string type;

		/// <summary>
		/// Class constructor.  Initializes various elements
		/// </summary>
		public ListViewColumnSorter()
		{
			ColumnToSort = 0;
			OrderOfSort = SortOrder.None;
			ObjectCompare = new CaseInsensitiveComparer();
			type = "";
		}

		public ListViewColumnSorter(string sorttype)
		{
			ColumnToSort = 0;
			OrderOfSort = SortOrder.None;
			ObjectCompare = new CaseInsensitiveComparer();
			type = sorttype;
		}

		/// <summary>
		/// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
		/// </summary>
		/// <param name="x">First object to be compared</param>
		/// <param name="y">Second object to be compared</param>
		/// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
		public int Compare(Object x, Object y)
		{
			int compareResult;
			ListViewItem lviX, lviY;

			// Cast the objects to be compared to ListViewItem objects
			lviX = (ListViewItem)x;
			lviY = (ListViewItem)y;
            
			// Compare the two items
			compareResult = ObjectCompare.Compare(GetCompareString(lviX.SubItems[ColumnToSort].Text), GetCompareString(lviY.SubItems[ColumnToSort].Text));
            
			// Calculate correct return value based on object comparison
			if (OrderOfSort == SortOrder.Ascending)
			{
				// Ascending sort is selected, return typical result of compare operation
				return compareResult;
			}
			else if (OrderOfSort == SortOrder.Descending)
			{
				// Descending sort is selected, return negative result of compare operation
				return (-compareResult);
			}
			else
			{
				// Return '0' to indicate they are equal
				return 0;
			}
		}

		/// <summary>
		/// Month names become "01".."12" so that text comparison follows calendar order. Only these
		/// exact English names are mapped, and other text passes through unchanged.
		/// </summary>
		private string GetCompareString(string orig)
		{
			if (type == "Month" && SortColumn == 0)
			{
				switch (orig)
				{
					case "January":
						orig = "01";
						break;
					case "February":
						orig = "02";
						break;
					case "March":
						orig = "03";
						break;
					case "April":
						orig = "04";
						break;
					case "May":
						orig = "05";
						break;
					case "June":
						orig = "06";
						break;
					case "July":
						orig = "07";
						break;
					case "August":
						orig = "08";
						break;
					case "September":
						orig = "09";
						break;
					case "October":
						orig = "10";
						break;
					case "November":
						orig = "11";
						break;
					case "December":
						orig = "12";
						break;
				}
			}
			if (type == "PeopleAnnotation" && SortColumn == 3)
			{
				// Column 3 must match "MM/dd/yy HH:mm", otherwise ParseExact throws
				// FormatException. Example: "03/15/05 14:30" becomes "0503151430", and that string
				// sorts chronologically.
				orig = DateTime.ParseExact(orig, "MM/dd/yy HH:mm", null).ToString("yyMMddHHmm");
			}
			return orig;
		}

		/// <summary>
		/// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
		/// </summary>
		public int SortColumn
		{
			set
			{
				ColumnToSort = value;
			}
			get
			{
				return ColumnToSort;
			}
		}
		/// <summary>
		/// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
		/// </summary>
		public SortOrder Order
		{
			set
			{
				OrderOfSort = value;
			}
			get
			{
				return OrderOfSort;
			}
		}

	}
}
