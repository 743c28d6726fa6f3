using System;
using System.Collections;

namespace NeoPhotoMesaModel
 {
 

	/// <summary>
	/// Even values sort ascending and odd values descending, so each Asc and Dsc pair must stay
	/// adjacent in that order.
	/// </summary>
	public enum PhotoSortTypes {DateAsc, DateDsc, PathAsc, PathDsc,NumberOfPeopleAsc, NumberOfPeopleDsc
			                   ,NumberOfCategoriesAsc, NumberOfCategoriesDsc, AspectRatioAsc, AspectRatioDsc};

    public class PhotoSorter: System.Collections.IComparer
    {

        private PhotoSortTypes sortType;
        /*
        * The the type to sort by. This can be:
        *    * DateAsc - the oldest photos are shown first;
        *    * DateDsc - the newest photos are shown first;
        *    * PathAsc - the photos are sorted by folder;
        *    * PathDsc - the reverse of the previous;
        *    * NumberOfPeopleAsc - the photos having fewer recognized people are shown first;
        *    * NumberOfPeopleDsc - the photos having more recognized people are shown first;
        *    * NumberOfCategoriesAsc - the photos having fewer categories are shown first;
        *    * NumberOfCategoriesDsc - the photos having the more categories are shown first;
        *    * AspectRatioAsc - the photos are sorted by aspect ratio;
        *    * AspectRatioDsc - the reverse of the previous. */
        public PhotoSortTypes SortType
        {
            set
            {
                sortType = value;

                // The enum's parity picks the direction: DateDsc (1) gives -1, which reverses the
                // comparison.
                if ((int)sortType%2 == 0)
                    order = 1;
                else
                    order = -1;

            }
            get { return sortType; }
        }

        private int order;
     
        private CaseInsensitiveComparer ObjectCompare;

        public PhotoSorter()
        {
            SortType=PhotoSortTypes.DateAsc;

            ObjectCompare = new CaseInsensitiveComparer();
        }

        /// <summary>
        /// The index is cast without a check. A value outside the enum sorts nothing, because
        /// Compare then returns 0 for every pair.
        /// </summary>
        public PhotoSorter(int sortIndex)
        {
            SortType=(PhotoSortTypes)sortIndex;
            ObjectCompare = new CaseInsensitiveComparer();
        }

     
        // Compare photos to find out which one "comes first" in the ordering
        public int Compare(Object x, Object y)
        {
            int compareResult=0;
            PhotoInfo photo1 = null;
            PhotoInfo photo2 = null;
            
           
         
                

                // Both arguments must be PhotoInfo. Anything else throws InvalidCastException.
                photo1 = (PhotoInfo)x;
                photo2 = (PhotoInfo)y;

                switch(SortType)
                {
                    case PhotoSortTypes.DateAsc:
                    case PhotoSortTypes.DateDsc:
                        compareResult = ObjectCompare.Compare(photo1.CreationDate, photo2.CreationDate);
                        break;
                         
                    case PhotoSortTypes.PathAsc:
                    case PhotoSortTypes.PathDsc:
                        compareResult=ObjectCompare.Compare(photo1.Path,photo2.Path);
                        break;

                    case PhotoSortTypes.NumberOfPeopleAsc:
                    case PhotoSortTypes.NumberOfPeopleDsc:
                        compareResult=ObjectCompare.Compare(photo1.GetPeopleCount,photo2.GetPeopleCount);
                        break;

                    case PhotoSortTypes.NumberOfCategoriesAsc:
                    case PhotoSortTypes.NumberOfCategoriesDsc:
                        compareResult=ObjectCompare.Compare(photo1.GetCategoriesCount, photo2.GetCategoriesCount);
                        break;

                    case PhotoSortTypes.AspectRatioAsc:
                    case PhotoSortTypes.AspectRatioDsc:
                        compareResult=ObjectCompare.Compare(photo1.AspectRatio,photo2.AspectRatio);
                        break;

                }
               
           
		
		// Negating the result reverses the order for Dsc types. Equal keys stay 0, so ties keep no
		// defined order.
		return order*compareResult;
            }
        }
}//end of namespace
