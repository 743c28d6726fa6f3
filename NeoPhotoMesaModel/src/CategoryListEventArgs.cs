using System;
using CLI = NeoPhotoMesaModel.CategoryLabelInfo;

namespace NeoPhotoMesaModel
{
	/// <summary>
	/// Event data for category tree changes; FullName (the name before the change) and UpdatedName
	/// (the node's new text) are set only for updates.
	/// </summary>
	public class CategoryListEventArgs:EventArgs
	{
		private CLI cli;
		private string fullname;
		private string updatedname;

		public CLI CLI
		{
			get
			{
				return cli;
			}

			set
			{
				cli = value;
			}
		}		
		
		public string FullName
		{
			get
			{
				return fullname;
			}
			set
			{
				fullname = value;
			}
		}

		public string UpdatedName
		{
			get
			{
				return updatedname;
			}
			set
			{
				updatedname = value;
			}
		}

		public CategoryListEventArgs(CLI cli)
		{
			CLI=cli;
		}

		public CategoryListEventArgs(CLI cli,string fullname,string updatedname)
		{
			CLI=cli;
			FullName = fullname; 
			UpdatedName = updatedname;
		}
	}
}
