/*
 * Filters a domain of PhotoInfo objects into a result list, groups that result into titled
 * CollectionInfo collections, and raises SearchCompleted when finished. The parameterless Search
 * copies the whole domain and only regroups it, while the full Search clears the result, keeps
 * each photo that passes the visibility rule and every criterion given, and then regroups.
 * GroupSearchResult rebuilds the groups from scratch according to GroupType, so changing GroupType
 * or GroupByTopCategory takes effect only at the next grouping. RefreshSearchResult narrows the
 * domain to the current result, so later searches run only within it.
 */
using System;
using System.Collections;
using System.IO;


namespace NeoPhotoMesaModel
{
    #region Search Photos
    /// <summary>
    /// This class can search photos based on the photo information, and can group the search result by
    /// tags, year, month, day etc.
    /// </summary>
    public class SearchPhotoList
    {
        public SearchResultTypes SearchResultType { get { return searchResultType; } set { searchResultType = value; } }
        /// <summary>
        /// Folder grouping is used until GroupType is changed.
        /// </summary>
        private GroupTypes groupType = GroupTypes.Folder;
        /// <summary>
        /// The default leaves out photos whose PhotoMark is 2.
        /// </summary>
        private SearchResultTypes searchResultType = SearchResultTypes.ShowUnhiddenPhotos;
        /// <summary>
        /// capital G violates .Net convention.
        /// </summary>
        public string GroupByTopCategory { get { return groupbyTopCategory; } set { groupbyTopCategory = value; } }
        
        /// <summary>
        /// Holds a reference to the caller's collection rather than a copy, and it is read again on
        /// every search.
        /// </summary>
        private ICollection searchDomain;
        /// <summary>
        /// When empty, category grouping uses each tag's Category. Otherwise it keeps only tags
        /// whose Category equals this value and titles them by FullName.
        /// </summary>
        private string groupbyTopCategory = "";
        private ArrayList searchResult;
        /// <summary>
        /// Rebuilt on every grouping; the groups are looked up by their title.
        /// </summary>
        private CollectionList group;
        private PhotoSortTypes sortType;
        private IComparer sortBy;
        private CollectionSortTypes collectionSortType;

        private EventHandler mSearchCompleted;

        /// <summary>
        /// This is the constructor. 
        /// </summary>
        public SearchPhotoList()
        {
            // Both lists exist from construction on, so Count, Clear and the full search never
            // meet a null list through this constructor.
            searchResult = new ArrayList();
            group = new CollectionList();
        }
        /// <summary>
        /// Constructor with the collection of PhotoInfo objects as the search domain.
        /// </summary>
        /// <param name="domain">An collection of PhotoInfo objects.</param>
        public SearchPhotoList(ICollection domain)
            : this()
        {
            searchDomain = domain;
        }

        public event EventHandler SearchCompleted
        {
            add
            {
                lock (this)
                {
                    mSearchCompleted += value;
                }
            }
            remove
            {
                lock (this)
                {
                    mSearchCompleted -= value;
                }
            }
        }
        /// <summary>
        /// This method takes the whole search domain as the search result and groups it.
        /// The search result will be saved internally.
        /// </summary>
        public void Search()
        {
            if (searchDomain != null)
            {
                // ArrayList copies the domain's elements into a new list, so the result no longer
                // shares a list object with the domain.
                searchResult = new ArrayList(searchDomain);
                // Passing false skips filtering, leaving the copied domain as the result, which is
                // then grouped and announced.
                Search(false, null, null, null, true, null, true, null, null);
                
            }
        }
        /// <summary>
        /// This method searches specified search domain with different conditions, for example
        /// search by a series of keyword, search by folder names, search by persons, search by tags, 
        /// search by date etc.
        /// The search result is saved internally.
        /// </summary>
        public void Search(bool fullsearch, string[] SearchText, string[] SearchFolder, PersonLabelInfo[] SearchPeople, bool AndPeople,
            CategoryLabelInfo[] SearchCategory, bool AndCategory, int[] Year, string[] Month)
        {
            // Nothing happens without a domain: the result and groups keep their previous contents
            // and no event is raised.
            bool okToAdd = true;
            if (SearchDomain != null)
            {
                if (fullsearch)
                {
                    // With every criterion null, the result stays empty after this clear, yet
                    // grouping and SearchCompleted still run.
                    searchResult.Clear();

                    //if search key word is null do nothing.
                    if (SearchText != null || SearchFolder != null || SearchPeople != null || SearchCategory != null || Year != null || Month != null)
                    {
                        foreach (PhotoInfo item in searchDomain)
                        {

                            // Visibility rule. ShowRepresentativePhotos passes the same photos as
                            // ShowUnhiddenPhotos here, that is, any mark other than 2, and
                            // ShowFavoritePhotosOnly passes only mark 1.
                            if (SearchResultType == SearchResultTypes.ShowAllPhotos)
                            {
                                okToAdd = true;
                            }
                            else if (SearchResultType == SearchResultTypes.ShowUnhiddenPhotos && item.PhotoMark != 2)
                            {
                                okToAdd = true;
                            }
                            else if (SearchResultType == SearchResultTypes.ShowRepresentativePhotos && item.PhotoMark != 2)
                            {
                                okToAdd = true;
                            }
                            else if (searchResultType == SearchResultTypes.ShowFavoritePhotosOnly && item.PhotoMark == 1)
                            {
                                okToAdd = true;
                            }
                            else
                                okToAdd = false;

                            // The criteria are joined by AND. A null criterion is skipped, and
                            // once one check fails the later, possibly costlier checks such as the
                            // text match are not run. AndPeople and AndCategory are handed to the
                            // photo's own matching methods.
                            if (okToAdd && SearchFolder != null && !item.IsInFolder(SearchFolder)) { okToAdd = false; }
                            if (okToAdd && SearchPeople != null && !item.HasPeople(SearchPeople, AndPeople)) { okToAdd = false; }
                            if (okToAdd && SearchCategory != null && !item.ContainsSameCategoryAs(SearchCategory, AndCategory)) { okToAdd = false; }
                            if (okToAdd && Year != null && !item.IsInYear(Year)) { okToAdd = false; }
                            if (okToAdd && Month != null && !item.IsInMonth(Month)) { okToAdd = false; }
                            if (okToAdd && SearchText != null && !item.HasText(SearchText)) { okToAdd = false; }
                            // The result keeps the domain's enumeration order; no sorting happens
                            // here.
                            if (okToAdd) searchResult.Add(item);
                        }

                    }
                }
                // Runs even when fullsearch is false, which is how the parameterless Search groups
                // the copied domain.
                GroupSearchResult();

                OnSearchCompleted(new EventArgs());
            }
        }
        /// <summary>
        ///  This method looks for photos that contains to all key words specified.
        /// </summary>
        /// <param name="searchText">An array of key words.</param>
        public void Search(string[] searchText)
        {
            // These shorthand overloads run a full search on one criterion and pass true for both
            // AND flags.
            Search(true, searchText, null, null, true, null, true, null, null);
        }

        public void Search(PersonLabelInfo[] searchPeople)
        {
            Search(true, null, null, searchPeople, true, null, true, null, null);
        }

        public void Search(CategoryLabelInfo[] searchCategories)
        {
            Search(true, null, null, null, true, searchCategories, true, null, null);
        }

        /// <summary>
        /// This method groups the search result by folder, photo date, person tags, category tags etc.
        /// The groups are collections titled by folder path, tag names etc, each holding a series of Photo objects.
        /// </summary>
        public void GroupSearchResult()
        {
            // Groups from the previous search are discarded, so a photo is never counted twice
            // across searches.
            group.Clear();
            CollectionInfo new_collection;
            bool included;
            switch (groupType)
            {
                // Every photo goes into one collection, so GroupCount is 1 even when the result is
                // empty.
                case GroupTypes.None:
                    new_collection = new CollectionInfo();
                    new_collection.Title = "Search Result";
                    new_collection.AddPhotos(searchResult);
                    group.AddCollection(new_collection);
                    break;

                case GroupTypes.Folder:
                    foreach (PhotoInfo photo in searchResult)
                    {
                        // The key is whatever Library.GetPath returns for the photo's path; photos
                        // with the same value share a collection.
                        new_collection = group.FindCollection(Library.GetPath(photo.Path));
                        if (new_collection == null)
                        {
                            new_collection = new CollectionInfo();
                            new_collection.Title = Library.GetPath(photo.Path);
                            group.AddCollection(new_collection);
                        }
                        new_collection.AddPhoto(photo);
                    }
                    break;

                case GroupTypes.People:
                    foreach (PhotoInfo item in searchResult)
                    {
                        if (item.GetPeopleCount > 0)
                        {
                            // A photo is added once for each person it carries, so a photo tagged
                            // with two people appears in two collections.
                            foreach (PersonLabelInfoWrapper person in item.GetPeople)
                            {
                                new_collection = group.FindCollection(person.PLI.Text);
                                if (new_collection == null)
                                {
                                    new_collection = new CollectionInfo();
                                    new_collection.Title = person.PLI.Text;
                                    group.AddCollection(new_collection);
                                }
                                new_collection.AddPhoto(item);
                            }
                        }
                        else
                        {
                            // Photos with no people go into a shared collection titled
                            // "Remaining".
                            new_collection = group.FindCollection("Remaining");
                            if (new_collection == null)
                            {
                                new_collection = new CollectionInfo();
                                new_collection.Title = "Remaining";
                                group.AddCollection(new_collection);
                            }
                            new_collection.AddPhoto(item);
                        }
                    }
                    break;

                case GroupTypes.Category:
                    // An empty value groups by each tag's Category, and a photo with several
                    // categories lands in several collections.
                    if (groupbyTopCategory == "")
                    {
                        foreach (PhotoInfo item in searchResult)
                        {
                            if (item.GetCategoriesCount > 0)
                            {
                                foreach (CategoryLabelInfoWrapper cat in item.GetCategories)
                                {
                                    new_collection = group.FindCollection(cat.CLI.Category);
                                    if (new_collection == null)
                                    {
                                        new_collection = new CollectionInfo();
                                        new_collection.Title = cat.CLI.Category;
                                        group.AddCollection(new_collection);
                                    }
                                    new_collection.AddPhoto(item);
                                }
                            }
                            else
                            {
                                new_collection = group.FindCollection("Remaining");
                                if (new_collection == null)
                                {
                                    new_collection = new CollectionInfo();
                                    new_collection.Title = "Remaining";
                                    group.AddCollection(new_collection);
                                }
                                new_collection.AddPhoto(item);
                            }
                        }

                    }
                    else
                    {
                        foreach (PhotoInfo item in searchResult)
                        {
                            if (item.GetCategoriesCount > 0)
                            {

                                // Records whether any of this photo's tags matched, so that an
                                // unmatched photo can go to "Remaining" instead of being dropped.
                                included = false;

                                foreach (CategoryLabelInfoWrapper cat in item.GetCategories)
                                {

                                    // An exact, case-sensitive match on Category. Matching tags
                                    // are grouped under their FullName, so different tags that
                                    // share this Category become separate collections.
                                    if (cat.CLI.Category == GroupByTopCategory)
                                    {
                                        new_collection = group.FindCollection(cat.CLI.FullName);
                                        if (new_collection == null)
                                        {
                                            new_collection = new CollectionInfo();
                                            new_collection.Title = cat.CLI.FullName;
                                            group.AddCollection(new_collection);
                                        }
                                        new_collection.AddPhoto(item);
                                        included = true;
                                    }
                                }

                                // The photo has categories, but none of them is under the selected
                                // Category.
                                if (!included)
                                {
                                    new_collection = group.FindCollection("Remaining");
                                    if (new_collection == null)
                                    {
                                        new_collection = new CollectionInfo();
                                        new_collection.Title = "Remaining";
                                        group.AddCollection(new_collection);
                                    }
                                    new_collection.AddPhoto(item);
                                }

                            }

                            else
                            {
                                new_collection = group.FindCollection("Remaining");
                                if (new_collection == null)
                                {
                                    new_collection = new CollectionInfo();
                                    new_collection.Title = "Remaining";
                                    group.AddCollection(new_collection);
                                }
                                new_collection.AddPhoto(item);
                            }

                        }
                    }


                    break;

                case GroupTypes.Year:
                    foreach (PhotoInfo photo in searchResult)
                    {
                        // The year number becomes the title, so each calendar year gets one
                        // collection.
                        new_collection = group.FindCollection(photo.CreationDate.Year.ToString());
                        if (new_collection == null)
                        {
                            new_collection = new CollectionInfo();
                            new_collection.Title = photo.CreationDate.Year.ToString();
                            group.AddCollection(new_collection);
                        }
                        new_collection.AddPhoto(photo);
                    }
                    break;

                case GroupTypes.Month:
                    foreach (PhotoInfo photo in searchResult)
                    {
                        // "MMMM" formats the full month name in the current culture, so photos
                        // from the same month of different years share one collection.
                        new_collection = group.FindCollection(photo.CreationDate.ToString("MMMM"));
                        if (new_collection == null)
                        {
                            new_collection = new CollectionInfo();
                            new_collection.Title = photo.CreationDate.ToString("MMMM");
                            group.AddCollection(new_collection);
                        }
                        new_collection.AddPhoto(photo);
                    }
                    break;
            }
        }
        /// <summary>
        /// Total number of photos in search result.
        /// </summary>
        public int Count
        {
            get
            {
                // Guards against a null result list, and returns 0 in that case.
                return searchResult != null ? searchResult.Count : 0;
            }
        }
        /// <summary>
        /// Specify and retrieves the collection to be searched against.
        /// </summary>
        public ICollection SearchDomain { get { return searchDomain; } set { searchDomain = value; } }
        /// <summary>
        /// Retrieve the search result collection.
        /// </summary>
        public ICollection SearchResult { get { return searchResult; } }

        public bool IsInSearchResult(PhotoInfo photo)
        {
            // ArrayList.Contains does a linear scan using Equals.
            return searchResult.Contains(photo);
        }

        public void RefreshSearchResult()
        {

            if (SearchResult != null)
            {

                foreach (PhotoInfo item in SearchResult)
                {
                    // Metadata is reread only for files that still exist and whose last-write time
                    // differs from the stored ModifiedDate.
                    if (File.Exists(item.Path) && item.ModifiedDate != File.GetLastWriteTime(item.Path))
                    {
                        item.GetPhotoMetaData(item.Path);
                    }
                }

                // The current result becomes the domain. Because Search copies it into a new list,
                // a later full search clears that new list and not this domain, so further
                // searches stay within this narrowed set.
                SearchDomain = SearchResult;

                Search();
            }

        }
        /// <summary>
        /// Retrieve all the grouping in current search result.
        /// </summary>
        public ICollection SearchGroup { get { return group.Values; } }
        /// <summary>
        /// Retrive the number of grouping in current search result.
        /// </summary>
        public int GroupCount { get { return SearchGroup.Count; } }
        /// <summary>
        /// The sort type of current search result.
        /// </summary>
        public PhotoSortTypes SortType
        {
            set
            {
                // The comparer is rebuilt only when the value changes.
                if (sortType != value)
                {
                    sortType = value;
                    sortBy = new PhotoSorter((int)sortType);
                }
            }
            get
            {
                return sortType;
            }
        }

        public CollectionSortTypes CollectionSortType
        {
            set
            {
                if (collectionSortType != value)
                {
                    collectionSortType = value;
                }
            }
            get
            {
                return collectionSortType;
            }
        }

        public GroupTypes GroupType
        {
            set
            {
                // Only stores the value; the existing groups keep their old shape until
                // GroupSearchResult or a search runs.
                if (groupType != value)
                    groupType = value;
            }
            get
            {
                return groupType;
            }
        }


        /// <summary>
        /// Called after grouping finishes, so handlers can read SearchResult and SearchGroup in
        /// their final state.
        /// </summary>
        protected virtual void OnSearchCompleted(EventArgs e)
        {
            if (mSearchCompleted != null)
            {
                mSearchCompleted(this, e);
            }
        }

        /// <summary>
        /// Clear up the search result and empty the search domain.
        /// </summary>
        public void Clear()
        {
            // The result list is emptied in place, but the groups are not cleared and no event is
            // raised.
            searchDomain = null;
            searchResult.Clear();
        }
    }

    #endregion
}
