using System;

namespace NeoPhotoMesaModel
{
	/// <summary>
	/// Carries the photo that was added to or removed from a PhotoList.
	/// </summary>
	public class PhotoListEventArgs: EventArgs
	{
		private PhotoInfo photo;
		public PhotoInfo Photo {get{return photo;} set{photo=value;}}
		public PhotoListEventArgs (PhotoInfo photo)
		{
			Photo = photo;
		}
	}
}
