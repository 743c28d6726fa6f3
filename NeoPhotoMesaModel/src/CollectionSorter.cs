/*
 * Orders CollectionInfo objects for sorting by start date, end date, title or photo count,
 * ascending or descending. Choosing the SortType also fixes a sign multiplier, and Compare applies
 * it to a case-insensitive comparison of the chosen field.
 */
using System;
using System.Collections;


namespace NeoPhotoMesaModel
{
    public class CollectionSorter : System.Collections.IComparer
    {
        private CollectionSortTypes sortType;
        private int order;
        /// <summary>
        /// Compares strings ignoring case in the current culture, and compares other values through
        /// IComparable, so the same comparer serves for dates, titles and counts.
        /// </summary>
        private CaseInsensitiveComparer ObjectCompare;

        public CollectionSorter()
        {
            SortType = CollectionSortTypes.StartingDateAsc;
            ObjectCompare = new CaseInsensitiveComparer();
        }

        public CollectionSortTypes SortType
        {
            set
            {
                sortType = value;

                // The enum lists each ascending key at an even value with its descending twin just
                // after it. For example, TitleDsc is 5, which is odd, so order becomes -1.
                if ((int)sortType % 2 == 0)
                    order = 1;
                else
                    order = -1;

            }
            get { return sortType; }
        }

        public CollectionSorter(int sortIndex)
        {
            // The value is cast as is. A number outside the enum still sets order by its parity,
            // but Compare then matches no case and reports every pair equal.
            SortType = (CollectionSortTypes)sortIndex;
            ObjectCompare = new CaseInsensitiveComparer();
        }


        // Compare collections to find out which one "comes first" in the ordering
        public int Compare(Object x, Object y)
        {
            
            int compareResult = 0;
            

            CollectionInfo collection1 = null;
            CollectionInfo collection2 = null;



            // Any argument that is not a CollectionInfo makes this cast throw
            // InvalidCastException.
            collection1 = (CollectionInfo)x;
            collection2 = (CollectionInfo)y;
            
            switch (SortType)
            {
                case CollectionSortTypes.EndingDateAsc:
                case CollectionSortTypes.EndingDateDsc:
                    compareResult = ObjectCompare.Compare(collection1.EndingDate, collection2.EndingDate);
                    break;

                case CollectionSortTypes.StartingDateAsc:
                case CollectionSortTypes.StartingDateDsc:
                    compareResult = ObjectCompare.Compare(collection1.StartingDate, collection2.StartingDate);
                    
                    break;

                case CollectionSortTypes.TitleAsc:
                case CollectionSortTypes.TitleDsc:
                    compareResult = ObjectCompare.Compare(collection1.Title, collection2.Title);
                    break;

                case CollectionSortTypes.NumberOfPhotosAsc:
                case CollectionSortTypes.NumberOfPhotosDsc:
                    compareResult = ObjectCompare.Compare(collection1.PhotoCount, collection2.PhotoCount);
                    break;
            }



            // Flipping the sign turns an ascending result into a descending one. For example,
            // under TitleDsc, comparing "apple" with "Banana" gives -1, and the return value is 1,
            // so "Banana" sorts first.
            return order * compareResult;
        }
    }
}//end of namespace
