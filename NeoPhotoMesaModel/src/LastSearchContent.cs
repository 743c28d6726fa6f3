/*
 * Holds the criteria of the last search as six lists (text, folders, people, categories, years and
 * months) and two flags for AND matching of people and categories. The constructor gives every
 * list an empty instance, which ClearAll and Empty rely on.
 */
using System.Collections;

namespace NeoPhotoMesaModel
{
	public class LastSearchContent
	{
		private ArrayList searchtext;
		private ArrayList searchfolder;
		private ArrayList searchpeople;
		private ArrayList searchcategory;
		private ArrayList searchyear;
		private ArrayList searchmonth;
		private bool searchpeopleAND;
		private bool searchcategoryAND;
		/// <summary>
		/// Each setter stores the given list as is, so the caller and this object share it.
		/// </summary>
		public ArrayList SearchText
		{
			get
			{
				return searchtext;
			}

			set
			{
				searchtext=value;
			}

		}
		public ArrayList SearchFolder
		{
			get
			{
				return searchfolder;
			}
			set
			{
				searchfolder=value;
			}
		}
		public ArrayList SearchPeople
		{
			get
			{
				return searchpeople;
			}
			set
			{
				searchpeople=value;
			}
		}
		public ArrayList SearchCategory
		{
			get
			{
				return searchcategory;
			}
			set
			{
				searchcategory=value;
			}
		}
		public ArrayList SearchYear
		{
			get
			{
				return searchyear;
			}
			set
			{
				searchyear=value;
			}
		}
		public ArrayList SearchMonth
		{
			get
			{
				return searchmonth;
			}
			set
			{
				searchmonth=value;
			}
		}
		public bool SearchPeopleAND
		{
			get
			{
				return searchpeopleAND;
			}

			set
			{
				searchpeopleAND=value;
			}

		}
		public bool SearchCategoryAND
		{
			get
			{
				return searchcategoryAND;
			}

			set
			{
				searchcategoryAND=value;
			}

		}


		/// <summary>
		/// Empties the lists in place but keeps both AND flags. A list replaced with null through
		/// its setter makes this throw NullReferenceException.
		/// </summary>
		public void ClearAll()
		{
			this.SearchCategory.Clear();
			this.SearchFolder.Clear();
			this.SearchPeople.Clear();
			this.SearchText.Clear();
			this.SearchYear.Clear();
			this.SearchMonth.Clear();
		}
		/// <summary>
		/// True only when all six lists are empty; the AND flags are not considered.
		/// </summary>
		public bool Empty()
		{
			return 	(this.SearchCategory.Count == 0 &&
				this.SearchFolder.Count == 0 &&
				this.SearchMonth.Count == 0 &&
				this.SearchPeople.Count == 0 &&
				this.SearchText.Count == 0 &&
				this.SearchYear.Count == 0);
		}

		//Constructor

		public LastSearchContent()
		{
			searchcategory=new ArrayList();
			searchpeople=new ArrayList();
			searchmonth=new ArrayList();
			searchyear=new ArrayList();
			searchtext=new ArrayList();
			searchfolder=new ArrayList();
			this.SearchCategoryAND=false;
			this.SearchPeopleAND=false;
		}

	}
}
