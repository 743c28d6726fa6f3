// Stands in for the outside control library's ImageListEx (SharpLibrary.WinControls): a list of
// images drawn at ImageSize, which may be set before or after the images are added.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace SharpLibrary.WinControls
{
	public class ImageListEx : Component
	{
		private List<Image> images = new List<Image>();
		private Size imageSize = new Size(16, 16);

		public List<Image> Images { get { return images; } }

		/// <summary>The size the images are drawn at.</summary>
		public Size ImageSize
		{
			get { return imageSize; }
			set { imageSize = value; }
		}

		/// <summary>The image at index, or null when the index is outside the list.</summary>
		internal Image GetImage(int index)
		{
			return (index >= 0 && index < images.Count) ? images[index] : null;
		}
	}
}
