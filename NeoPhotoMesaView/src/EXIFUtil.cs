using System;
using System.Drawing;
using System.IO;
using Fenrofen.PhotoMesaControl;
using NeoPhotoMesaModel;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// The image utility of the thumbnail control: the EXIF thumbnail and the orientation of a
	/// photo. The control calls it on its thumbnail thread, so nothing here may throw.
	/// </summary>
	public class EXIFUtil : PMImageUtil
	{
		private const int OrientationTag = 0x0112;

		public EXIFUtil()
		{
		}

		/// <summary>
		/// The thumbnail embedded in the file, or null when it has none or cannot be read.
		/// </summary>
		public Image GetEXIFThumb(string path)
		{
			try
			{
				return Globals.GetEXIFThumb(path);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// An indexed photo keeps its own orientation (a rotation by the user changes only the
		/// library until the metadata is written); any other file gives its EXIF tag.
		/// </summary>
		public PMOrientation GetOrientation(string path)
		{
			try
			{
				PhotoInfo photo = Library.photoList[path];
				if (photo != null)
					return (PMOrientation)photo.Orientation;
				using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (Image image = Image.FromStream(stream, false, false))
				{
					if (Array.IndexOf(image.PropertyIdList, OrientationTag) >= 0)
						return (PMOrientation)BitConverter.ToUInt16(image.GetPropertyItem(OrientationTag).Value, 0);
				}
			}
			catch (Exception)
			{
			}
			return PMOrientation.UNDEFINED;
		}
	}
}
