/*
 * Orders PhotoMesa groups by a property of the collection each group stands for, for use wherever
 * an IComparer is accepted, such as ArrayList.Sort. Each group's Tag is cast to CollectionInfo,
 * and its end date, start date or photo count is compared. Title sorts are the exception: they
 * compare the group's own Title. The raw comparison is always ascending, and multiplying it by
 * Order reverses it for the descending sort types.
 */
using System.Collections;

namespace NeoPhotoMesaView
{
	public class PMGroupCollectionItemSorter : IComparer
	{
		/// <summary>
		/// Picks which field Compare reads; the Asc and Dsc members of a pair read the same field,
		/// so the direction lives only in OrderOfSort.
		/// </summary>
		private NeoPhotoMesaModel.CollectionSortTypes ColumnToSort;
		/// <summary>
		/// Multiplier applied to every raw comparison: 1 keeps ascending order and -1 reverses it.
		/// </summary>
		private int OrderOfSort;
		/// <summary>
		/// Compares strings without regard to case and other values such as dates and counts
		/// through IComparable, so one instance serves every sort type.
		/// </summary>
		private CaseInsensitiveComparer ObjectCompare;

		/// <summary>
		/// Defaults to ascending start date.
		/// </summary>
		public PMGroupCollectionItemSorter()
		{
			ColumnToSort = NeoPhotoMesaModel.CollectionSortTypes.StartingDateAsc;
			OrderOfSort = 1;
			ObjectCompare = new CaseInsensitiveComparer();
		}

		public NeoPhotoMesaModel.CollectionSortTypes SortBy
		{
			get{ return ColumnToSort; }
			set{ ColumnToSort = value; }
		}

		public PMGroupCollectionItemSorter(NeoPhotoMesaModel.CollectionSortTypes sortIndex)
		{
			SortBy = sortIndex;

			// Sets Order from the direction implied by the sort type; a type not listed here
			// leaves Order at its default of 0, and every Compare then returns 0.
			switch( sortIndex )
			{
				case NeoPhotoMesaModel.CollectionSortTypes.EndingDateAsc :
				case NeoPhotoMesaModel.CollectionSortTypes.StartingDateAsc :
				case NeoPhotoMesaModel.CollectionSortTypes.TitleAsc :
				case NeoPhotoMesaModel.CollectionSortTypes.NumberOfPhotosAsc :
					Order = 1; break;				
				case NeoPhotoMesaModel.CollectionSortTypes.EndingDateDsc :
				case NeoPhotoMesaModel.CollectionSortTypes.StartingDateDsc :
				case NeoPhotoMesaModel.CollectionSortTypes.TitleDsc :
				case NeoPhotoMesaModel.CollectionSortTypes.NumberOfPhotosDsc :
					Order = -1; break;				
			}

			// Initialize a CaseInsensitiveComparer object.
			ObjectCompare = new CaseInsensitiveComparer();
		}

		public int Compare(object x, object y) 
		{
			int compareResult = 0;
			NeoPhotoMesaModel.CollectionInfo collection1 = null, collection2= null ;
		
			Fenrofen.PhotoMesaControl.PMGroup group1, group2;
		
			group1 = (Fenrofen.PhotoMesaControl.PMGroup) x;
			group2 = (Fenrofen.PhotoMesaControl.PMGroup) y;
		
			//x, y can't be null
			if( group1!=null )
				collection1 = (NeoPhotoMesaModel.CollectionInfo) group1.Tag ; 
			if( group2!=null )
				collection2 = (NeoPhotoMesaModel.CollectionInfo) group2.Tag ; 

			// Each pair of cases shares one raw comparison, and the multiply by Order turns it
			// around: with a Dsc type, a raw -1 for an earlier date becomes 1, so later dates sort
			// first.
			switch( ColumnToSort )
			{
				case NeoPhotoMesaModel.CollectionSortTypes.EndingDateAsc :
				case NeoPhotoMesaModel.CollectionSortTypes.EndingDateDsc :
					compareResult = ObjectCompare.Compare(collection1.EndingDate , collection2.EndingDate );
					break;
				case NeoPhotoMesaModel.CollectionSortTypes.StartingDateAsc :
				case NeoPhotoMesaModel.CollectionSortTypes.StartingDateDsc :
					compareResult = ObjectCompare.Compare(collection1.StartingDate , collection2.StartingDate );
					break;
				case NeoPhotoMesaModel.CollectionSortTypes.TitleAsc :
				case NeoPhotoMesaModel.CollectionSortTypes.TitleDsc :
					// Titles come from the groups themselves rather than from their collections;
					// if either group is null, the result stays 0 and the pair counts as equal.
					if( group1!=null && group2!=null )
						compareResult = ObjectCompare.Compare(group1.Title , group2.Title );
					break;
				case NeoPhotoMesaModel.CollectionSortTypes.NumberOfPhotosAsc :// Photo
				case NeoPhotoMesaModel.CollectionSortTypes.NumberOfPhotosDsc ://Photo
					compareResult = ObjectCompare.Compare(collection1.PhotoCount, collection2.PhotoCount );
					break;
			}//switch
		
			// Calculate the correct return value based on the object
			// comparison and the sort order.
			return ( Order * compareResult);
		}//Compare

      // Allow the access to private fields as property
      public NeoPhotoMesaModel.CollectionSortTypes SortColumn
 	   {
        	get{ return ColumnToSort; }
         set{ ColumnToSort = value; }
      }//SortColumn

	   /// <summary>
	   /// Public so callers can flip the direction after construction; setting SortBy or SortColumn
	   /// never changes it.
	   /// </summary>
	   public int Order
	   {
   	   get{ return OrderOfSort; }
      	set{ OrderOfSort = value; }
	   }//Order
	}//PMGroupCollectionItemSorter class
}//NeoPhotoMesaView
