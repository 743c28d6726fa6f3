using System.Drawing;

namespace Fenrofen.PhotoMesaControl
{
	#region PMImageUtil

	/// <summary>
	/// The values 1 to 8 follow the EXIF orientation tag. 0 marks an image with no orientation set.
	/// </summary>
	public enum PMOrientation 
	{
		UNDEFINED   = 0,
		NORMAL      = 1,
		FLIP_HORIZONTAL = 2,
		ROTATE180   = 3,
		FLIP_VERTICAL = 4,
		TRANSPOSE   = 5,
		ROTATE90    = 6,
		TRANSVERSE  = 7,
		ROTATE270   = 8,
	}

	/// <summary> 
	/// An implementor of <c>PMImageUtil</c> provides the ability to do
	/// image file specific operations such as obtain an embedded thumbnail.
	/// </summary>
	public interface PMImageUtil
	{

		/// <summary>
		/// Returns the thumbnail from the image file.
		/// </summary>
		Image  GetEXIFThumb(string path);

		/// <summary>
		/// Orientation of the image as denoted by the EXIF label.
		/// </summary>
		PMOrientation GetOrientation(string path);

	}
	#endregion
}
