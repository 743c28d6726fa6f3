/*
 * Orders PhotoMesa images by metadata of the photo each one shows, for use as an IComparer in list
 * sorts. Each image's Tag is cast to PhotoInfo, and its creation date, path, people count,
 * category count or aspect ratio is compared. The raw comparison is always ascending, and
 * multiplying it by Order reverses it for the descending sort types.
 */
using System.Collections;

namespace NeoPhotoMesaView
{
	public class PMGroupItemSorter : IComparer
	{
		/// <summary>
		/// Selects the PhotoInfo field to compare; the Asc and Dsc members of a pair read the same
		/// field.
		/// </summary>
		private NeoPhotoMesaModel.PhotoSortTypes ColumnToSort;
		/// <summary>
		/// 1 for ascending and -1 for descending, applied as a multiplier in Compare.
		/// </summary>
		private int OrderOfSort;
		/// <summary>
		/// Compares strings such as paths without regard to case and other values through
		/// IComparable, so one instance covers every sort type.
		/// </summary>
		private CaseInsensitiveComparer ObjectCompare;
		public NeoPhotoMesaModel.PhotoSortTypes SortBy
		{
			get{ return ColumnToSort; }
			set{ ColumnToSort = value; }
		}

		/// <summary>
		/// Defaults to ascending creation date.
		/// </summary>
		public PMGroupItemSorter()
		{
			ColumnToSort = NeoPhotoMesaModel.PhotoSortTypes.DateAsc;
			OrderOfSort = 1;
			ObjectCompare = new CaseInsensitiveComparer();
		}

		public PMGroupItemSorter(NeoPhotoMesaModel.PhotoSortTypes sortIndex)
		{
			SortBy = sortIndex;

			// Derives Order from the sort type; a type not listed leaves Order at 0, and every
			// comparison then reports equality.
			switch( sortIndex )
			{
				case NeoPhotoMesaModel.PhotoSortTypes.DateAsc :
				case NeoPhotoMesaModel.PhotoSortTypes.PathAsc :
				case NeoPhotoMesaModel.PhotoSortTypes.NumberOfPeopleAsc :
				case NeoPhotoMesaModel.PhotoSortTypes.NumberOfCategoriesAsc :
				case NeoPhotoMesaModel.PhotoSortTypes.AspectRatioAsc :
					Order = 1; break;				
				case NeoPhotoMesaModel.PhotoSortTypes.DateDsc :
				case NeoPhotoMesaModel.PhotoSortTypes.PathDsc :
				case NeoPhotoMesaModel.PhotoSortTypes.NumberOfPeopleDsc :
				case NeoPhotoMesaModel.PhotoSortTypes.NumberOfCategoriesDsc :
				case NeoPhotoMesaModel.PhotoSortTypes.AspectRatioDsc :
					Order = -1; break;				
			}

			// Initialize a CaseInsensitiveComparer object.
			ObjectCompare = new CaseInsensitiveComparer();
		}

		public int Compare(object x, object y) 
		{
			int compareResult = 0;
			NeoPhotoMesaModel.PhotoInfo pi1 = null, pi2= null ;
		
			Fenrofen.PhotoMesaControl.PMImage pmimg1, pmimg2;
		
			pmimg1 = (Fenrofen.PhotoMesaControl.PMImage) x;
			pmimg2 = (Fenrofen.PhotoMesaControl.PMImage) y;
		
			//x, y can't be null
			if( pmimg1!=null )
				pi1 = (NeoPhotoMesaModel.PhotoInfo) pmimg1.Tag ; 
			if( pmimg2!=null )
				pi2 = (NeoPhotoMesaModel.PhotoInfo) pmimg2.Tag ; 

			// Each pair of cases shares one raw comparison. For example, aspect ratios 1.5 and
			// 1.33 give 1, which a Dsc type turns into -1, so the wider photo sorts first.
			switch( ColumnToSort )
			{
				case NeoPhotoMesaModel.PhotoSortTypes.DateAsc :
				case NeoPhotoMesaModel.PhotoSortTypes.DateDsc :
					compareResult = ObjectCompare.Compare(pi1.CreationDate , pi2.CreationDate );
					break;
				case NeoPhotoMesaModel.PhotoSortTypes.PathAsc :
				case NeoPhotoMesaModel.PhotoSortTypes.PathDsc :
					// Paths compare case-insensitively, so two paths that differ only in letter
					// case count as equal.
					compareResult = ObjectCompare.Compare(pi1.Path , pi2.Path );
					break;
				case NeoPhotoMesaModel.PhotoSortTypes.NumberOfPeopleAsc :
				case NeoPhotoMesaModel.PhotoSortTypes.NumberOfPeopleDsc :
					compareResult = ObjectCompare.Compare(pi1.GetPeopleCount , pi2.GetPeopleCount );
					break;
				case NeoPhotoMesaModel.PhotoSortTypes.NumberOfCategoriesAsc :
				case NeoPhotoMesaModel.PhotoSortTypes.NumberOfCategoriesDsc :
					compareResult = ObjectCompare.Compare(pi1.GetCategoriesCount , pi2.GetCategoriesCount );
					break;
				case NeoPhotoMesaModel.PhotoSortTypes.AspectRatioAsc	:
				case NeoPhotoMesaModel.PhotoSortTypes.AspectRatioDsc	:
					compareResult = ObjectCompare.Compare(pi1.AspectRatio , pi2.AspectRatio );
					break;
			}//switch
		
			// Calculate the correct return value based on the object
			// comparison and the sort order.
			return ( Order * compareResult);
		}//Compare

      // Allow the access to private fields as property
      public NeoPhotoMesaModel.PhotoSortTypes SortColumn
 	   {
        	get{ return ColumnToSort; }
         set{ ColumnToSort = value; }
      }

	   /// <summary>
	   /// Can be changed after construction to reverse the order; setting SortBy does not update
	   /// it.
	   /// </summary>
	   public int Order
	   {
   	   get{ return OrderOfSort; }
      	set{ OrderOfSort = value; }
	   }
	}//PMGroupItemSorter class
}//NeoPhotoMesaView
