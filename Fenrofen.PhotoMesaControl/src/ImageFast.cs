using System.Drawing;
using System.IO;

namespace Fenrofen.PhotoMesaControl
{
	/// <summary>
	/// Fast loading of JPEG files: the file is decoded without validating its image data.
	/// </summary>
	internal static class ImageFast
	{
		/// <summary>
		/// Loads the file as a Bitmap. The bytes are read into memory first, so the file is not
		/// held open by the bitmap. Throws when the file cannot be read or decoded; the caller then
		/// falls back to the standard decoder.
		/// </summary>
		internal static Bitmap FromFile(string path)
		{
			MemoryStream stream = new MemoryStream(File.ReadAllBytes(path));
			return (Bitmap)Image.FromStream(stream, false, false);
		}
	}
}
