// Stands in for the outside imaging library's image-stream event (Atalasoft.Imaging): the argument
// and delegate through which the EXIF reader hands over an embedded thumbnail.
using System;
using System.IO;

namespace Atalasoft.Imaging
{
	public class ImageStreamEventArgs : EventArgs
	{
		private Stream stream;

		public ImageStreamEventArgs(Stream stream)
		{
			this.stream = stream;
		}

		/// <summary>The image's bytes, open and positioned at the start; the receiver keeps it.</summary>
		public Stream Stream { get { return stream; } }
	}

	public delegate void ImageFileIOEventHandler(object sender, ImageStreamEventArgs e);
}
