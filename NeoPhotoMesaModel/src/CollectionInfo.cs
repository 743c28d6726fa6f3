using System;
using System.Collections;

namespace NeoPhotoMesaModel
{
	/// <summary>
	/// A titled group of photos, such as one folder, person or year of a search result. Photos
	/// keep the order in which they were added, each at most once; the first one added becomes the
	/// representative photo unless another is set.
	/// </summary>
	public class CollectionInfo
	{
		private string title = "";
		private PhotoInfo representativePhoto;
		private ArrayList photoList = new ArrayList();
		private Hashtable photoSet = new Hashtable();

		public CollectionInfo()
		{
		}

		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		public PhotoInfo RepresentativePhoto
		{
			get { return representativePhoto; }
			set { representativePhoto = value; }
		}

		public ICollection PhotoList
		{
			get { return photoList; }
		}

		public int PhotoCount
		{
			get { return photoList.Count; }
		}

		/// <summary>
		/// The earliest creation date of the photos; DateTime.MinValue while empty.
		/// </summary>
		public DateTime StartingDate
		{
			get
			{
				DateTime date = DateTime.MaxValue;
				foreach (PhotoInfo photo in photoList)
				{
					if (photo.CreationDate < date)
						date = photo.CreationDate;
				}
				return photoList.Count > 0 ? date : DateTime.MinValue;
			}
		}

		/// <summary>
		/// The latest creation date of the photos; DateTime.MinValue while empty.
		/// </summary>
		public DateTime EndingDate
		{
			get
			{
				DateTime date = DateTime.MinValue;
				foreach (PhotoInfo photo in photoList)
				{
					if (photo.CreationDate > date)
						date = photo.CreationDate;
				}
				return date;
			}
		}

		public void AddPhoto(PhotoInfo photo)
		{
			if (photo != null && !photoSet.ContainsKey(photo))
			{
				photoSet.Add(photo, photo);
				photoList.Add(photo);
				if (representativePhoto == null)
					representativePhoto = photo;
			}
		}

		public void AddPhotos(ICollection photos)
		{
			foreach (PhotoInfo photo in photos)
				AddPhoto(photo);
		}
	}
}
