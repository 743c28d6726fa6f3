/*
 * Holds the current search criteria as six optional arrays: text, folders, people, categories,
 * years and months. A null array means that criterion is not in use, and IsNull is true only when
 * all six are null. The Update methods come in pairs: the plain form reads selected UI items
 * (tree-list item tags, list item text or tags), and the List form takes the values themselves.
 * Each of them stores null for a null or empty list, and the Remove methods rebuild an array
 * without one value and fall back to null once it is empty.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using NeoPhotoMesaModel;

namespace NeoPhotoMesaView
{
	public class SearchQuery
	{
		private string[] searchtext = null;
		private string[] searchfolder = null;
		private PersonLabelInfo[] searchpeople = null;
		private CategoryLabelInfo[] searchcategory = null;
		private int[] searchyear = null;
		private string[] searchmonth = null;

		public SearchQuery()
		{
		}

		/// <summary>
		/// Clears every criterion, after which IsNull is true.
		/// </summary>
		public void Reset()
		{
			searchtext = null;
			searchfolder = null;
			searchpeople = null;
			searchcategory = null;
			searchyear = null;
			searchmonth = null;
		}

		public bool IsNull
		{
			get
			{
				return searchtext == null && searchfolder == null && searchpeople == null && searchcategory == null && 
					searchyear == null && searchmonth == null;
			}
		}

		public string[] SearchText
		{
			get{ return searchtext; }
			set{ searchtext = value; }
		}

		public string[] SearchFolder
		{
			get{ return searchfolder; }
			set{ searchfolder = value; }
		}

		public PersonLabelInfo[] SearchPeople
		{
			get{ return searchpeople; }
			set{ searchpeople = value; }
		}

		public CategoryLabelInfo[] SearchCategory
		{
			get{ return searchcategory; }
			set{ searchcategory = value; }
		}

		public int[] SearchYear
		{
			get{ return searchyear; }
			set{ searchyear = value; }
		}

		public string[] SearchMonth
		{
			get{ return searchmonth; }
			set{ searchmonth = value; }
		}

		/// <summary>
		/// Matches with the == operator on PersonLabelInfo; returns false when no people are set.
		/// </summary>
		public bool HasPerson(PersonLabelInfo PLI)
		{
			if( SearchPeople!=null )
				foreach( PersonLabelInfo pli in SearchPeople )
					if( pli == PLI )
						return true;
			return false;
		}

		/// <summary>
		/// Copies the array, drops the first entry that Equals PLI, and stores the rest through
		/// UpdatePeopleList, which sets SearchPeople to null when nothing remains.
		/// </summary>
		public void RemovePerson(PersonLabelInfo PLI)
		{
			ArrayList al = new ArrayList(SearchPeople);
			if( al.Contains(PLI) )
				al.Remove(PLI);
			UpdatePeopleList( al );
		}

		public bool HasCategory(CategoryLabelInfo CLI)
		{
			if( SearchCategory!=null )
				foreach( CategoryLabelInfo cli in SearchCategory )
					if( cli == CLI )
						return true;
			return false;
		}

		/// <summary>
		/// Works like RemovePerson: it drops one matching category and stores null when the list
		/// becomes empty.
		/// </summary>
		public void RemoveCategory(CategoryLabelInfo CLI)
		{
			ArrayList al = new ArrayList(SearchCategory);
			if( al.Contains(CLI) )
				al.Remove(CLI);
			UpdateCategoryList( al );
		}

		/// <summary>
		/// Describes only the folder criterion; the other criteria add nothing. Each path is cut to
		/// the text after its last backslash, or kept whole when it has none, since LastIndexOf
		/// gives -1. The parts are joined with " OR ", and the four-character trim removes the
		/// trailing separator. Example: {"C:\Pics\2004", "Trip"} gives "Folders (2004 OR Trip)"
		/// followed by CR LF; with no folders the result is "".
		/// </summary>
		public string GetSearchString()
		{
			string s = "";
			if( SearchFolder!=null )
			{
				string fld = "";
				foreach( string f in SearchFolder )
				{
					fld += f.Substring( f.LastIndexOf("\\")+1 ) + " OR ";
				}
				fld = "Folders (" + fld.Substring(0, fld.Length-4) + ")";
				s += fld + "\r\n";
			}
			return s;
		}

		public void UpdateTextList(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchText = new string[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					SearchText[i] = (string) arraylist[i];
				}
			}
			else
				SearchText = null;
		}

		/// <summary>
		/// Reads the folder path from each selected tree-list item's Tag, whereas UpdateFolderList
		/// takes the path strings directly.
		/// </summary>
		public void UpdateFolder(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchFolder = new string[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					TreeListViewItem tlvi = (TreeListViewItem) arraylist[i];
					SearchFolder[i] = (string) tlvi.Tag;
				}
			}
			else
				SearchFolder = null;
		}

		public void UpdateFolderList(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchFolder = new string[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					SearchFolder[i] = (string) arraylist[i];
				}
			}
			else
				SearchFolder = null;
		}

		/// <summary>
		/// Keeps every folder not equal to the given one, so all duplicates of it are removed; it
		/// works when no folders are set and leaves SearchFolder null if nothing remains.
		/// </summary>
		public void RemoveFolder(string folder)
		{
			ArrayList _al = new ArrayList();
			if( SearchFolder!=null )
				foreach( string f in SearchFolder )
					if( f!=folder ) 
						_al.Add( f );

			if( _al.Count>0 )
			{
				SearchFolder = new string[_al.Count];
				for( int i=0; i<_al.Count; i++ )
				{
					SearchFolder[i] = (string) _al[i];
				}
			}
			else
				SearchFolder = null;
		}

		public void UpdateCategory(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchCategory = new CategoryLabelInfo[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					TreeListViewItem tlvi = (TreeListViewItem) arraylist[i];
					SearchCategory[i] = (CategoryLabelInfo) tlvi.Tag;
				}
			}
			else
				SearchCategory = null;
		}

		public void UpdateCategoryList(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchCategory = new CategoryLabelInfo[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					SearchCategory[i] = (CategoryLabelInfo) arraylist[i];
				}
			}
			else
				SearchCategory = null;
		}

		/// <summary>
		/// Takes each selected list item's Text as the month.
		/// </summary>
		public void UpdateMonth(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchMonth = new string[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					ListViewItem lvi = (ListViewItem) arraylist[i];
					SearchMonth[i] = lvi.Text;
				}
			}
			else
				SearchMonth = null;
		}

		public void UpdateMonthList(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchMonth = new string[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					SearchMonth[i] = (string) arraylist[i];
				}
			}
			else
				SearchMonth = null;
		}

		/// <summary>
		/// Parses each list item's Text as the year; text that is not an integer makes
		/// Convert.ToInt32 throw after SearchYear has already been replaced by the new array.
		/// </summary>
		public void UpdateYear(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchYear = new int[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					ListViewItem lvi = (ListViewItem) arraylist[i];
					SearchYear[i] = Convert.ToInt32( lvi.Text );
				}
			}
			else
				SearchYear = null;
		}

		/// <summary>
		/// The items must be boxed ints; the cast throws for any other type, including strings such
		/// as "2004".
		/// </summary>
		public void UpdateYearList(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchYear = new int[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					SearchYear[i] = (int) arraylist[i];
				}
			}
			else
				SearchYear = null;
		}

		/// <summary>
		/// Takes the PersonLabelInfo from each selected list item's Tag.
		/// </summary>
		public void UpdatePeople(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchPeople = new PersonLabelInfo[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					ListViewItem lvi = (ListViewItem) arraylist[i];
					SearchPeople[i] = (PersonLabelInfo) lvi.Tag;
				}
			}
			else
				SearchPeople = null;
		}

		public void UpdatePeopleList(ArrayList arraylist)
		{
			if( arraylist!=null && arraylist.Count>0 )
			{
				SearchPeople = new PersonLabelInfo[arraylist.Count];
				for( int i=0; i<arraylist.Count; i++ )
				{
					SearchPeople[i] = (PersonLabelInfo) arraylist[i];
				}
			}
			else
				SearchPeople = null;
		}
	}//SearchQuery
}//NeoPhotoMesaView
