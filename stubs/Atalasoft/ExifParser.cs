// Stands in for the outside imaging library's EXIF reader (Atalasoft.Imaging.Metadata): the tags
// of a photo as readable name/value pairs, and its embedded EXIF thumbnail, read through
// System.Drawing's PropertyItems.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Atalasoft.Imaging.Metadata
{
	public class ExifTag
	{
		private string description;
		private object data;

		public ExifTag(string description, object data)
		{
			this.description = description;
			this.data = data;
		}

		public string Description { get { return description; } }
		/// <summary>A string, a number, or for rationals a text like "1/125"; several values are joined by ", ".</summary>
		public object Data { get { return data; } }
	}

	public class ExifCollection : CollectionBase
	{
		internal void Add(ExifTag tag) { List.Add(tag); }
	}

	public class ExifParser
	{
		private const int ThumbnailDataId = 0x501B;
		private static readonly Hashtable names = new Hashtable();

		static ExifParser()
		{
			object[] table = {
				0x0001, "GPS Latitude Ref", 0x0002, "GPS Latitude", 0x0003, "GPS Longitude Ref", 0x0004, "GPS Longitude",
				0x0006, "GPS Altitude", 0x010E, "Image Description", 0x010F, "Make", 0x0110, "Model",
				0x0112, "Orientation", 0x011A, "X Resolution", 0x011B, "Y Resolution", 0x0128, "Resolution Unit",
				0x0131, "Software", 0x0132, "Date Time", 0x013B, "Artist", 0x8298, "Copyright",
				0x829A, "Exposure Time", 0x829D, "F Number", 0x8822, "Exposure Program", 0x8827, "ISO Speed Ratings",
				0x9000, "Exif Version", 0x9003, "Date Time Original", 0x9004, "Date Time Digitized",
				0x9201, "Shutter Speed Value", 0x9202, "Aperture Value", 0x9203, "Brightness Value",
				0x9204, "Exposure Bias Value", 0x9205, "Max Aperture Value", 0x9206, "Subject Distance",
				0x9207, "Metering Mode", 0x9208, "Light Source", 0x9209, "Flash", 0x920A, "Focal Length",
				0x9286, "User Comment", 0xA001, "Color Space", 0xA002, "Pixel X Dimension", 0xA003, "Pixel Y Dimension",
				0xA402, "Exposure Mode", 0xA403, "White Balance", 0xA404, "Digital Zoom Ratio",
				0xA405, "Focal Length In 35mm Film", 0xA406, "Scene Capture Type", 0xA408, "Contrast",
				0xA409, "Saturation", 0xA40A, "Sharpness" };
			for (int i = 0; i < table.Length; i += 2)
				names[table[i]] = table[i + 1];
		}

		private ImageFileIOEventHandler thumbnailCallback;

		/// <summary>Called during ParseFromImage with the embedded thumbnail, when the file has one.</summary>
		public ImageFileIOEventHandler ThumbnailCallback
		{
			get { return thumbnailCallback; }
			set { thumbnailCallback = value; }
		}

		public ExifCollection ParseFromImage(string fileName)
		{
			return ParseFromImage(fileName, 0);
		}

		/// <summary>
		/// Reads the tags of the given frame. Never throws: a file that cannot be read, or has no
		/// EXIF, gives an empty collection. The file is closed before this returns.
		/// </summary>
		public ExifCollection ParseFromImage(string fileName, int frameIndex)
		{
			ExifCollection tags = new ExifCollection();
			byte[] thumbnail = null;
			try
			{
				// Image.FromFile: Mono's System.Drawing reads EXIF only from a file, not from a stream.
				using (Image image = Image.FromFile(fileName))
				{
					if (frameIndex > 0)
						image.SelectActiveFrame(FrameDimension.Page, frameIndex);
					Hashtable seen = new Hashtable();
					foreach (PropertyItem item in image.PropertyItems)
					{
						if (item.Id == ThumbnailDataId && item.Value != null && item.Value.Length > 0)
							thumbnail = item.Value;
						string name = (string)names[item.Id];
						if (name == null || seen.Contains(item.Id) || item.Value == null)
							continue;
						seen[item.Id] = true;
						tags.Add(new ExifTag(name, Format(item)));
					}
				}
			}
			catch (Exception)
			{
			}
			// The receiver keeps the stream (a Bitmap needs it for its lifetime): it is not disposed here.
			if (thumbnail != null && thumbnailCallback != null)
				thumbnailCallback(this, new ImageStreamEventArgs(new MemoryStream(thumbnail, false)));
			return tags;
		}

		/// <summary>Text for ASCII, numbers for integers, "n/d" for rationals.</summary>
		private static object Format(PropertyItem item)
		{
			byte[] v = item.Value;
			ArrayList values = new ArrayList();
			switch (item.Type)
			{
				case 2: // ASCII
					return Encoding.ASCII.GetString(v).TrimEnd('\0', ' ');
				case 3: // SHORT
					for (int i = 0; i + 1 < v.Length; i += 2)
						values.Add(BitConverter.ToUInt16(v, i));
					break;
				case 4: // LONG
					for (int i = 0; i + 3 < v.Length; i += 4)
						values.Add(BitConverter.ToUInt32(v, i));
					break;
				case 9: // SLONG
					for (int i = 0; i + 3 < v.Length; i += 4)
						values.Add(BitConverter.ToInt32(v, i));
					break;
				case 5: // RATIONAL
				case 10: // SRATIONAL
					for (int i = 0; i + 7 < v.Length; i += 8)
					{
						long n = item.Type == 5 ? (long)BitConverter.ToUInt32(v, i) : BitConverter.ToInt32(v, i);
						long d = item.Type == 5 ? (long)BitConverter.ToUInt32(v, i + 4) : BitConverter.ToInt32(v, i + 4);
						long g = Gcd(Math.Abs(n), Math.Abs(d));
						if (g > 1) { n /= g; d /= g; }
						values.Add(d == 1 ? n.ToString() : n + "/" + d);
					}
					break;
				default: // BYTE, UNDEFINED: text when printable, else the byte values
					int start = (item.Id == 0x9286 && v.Length >= 8) ? 8 : 0; // User Comment starts with an 8-byte code
					bool printable = true;
					for (int i = start; i < v.Length; i++)
						if ((v[i] < 32 || v[i] > 126) && v[i] != 0)
							printable = false;
					if (printable)
						return Encoding.ASCII.GetString(v, start, v.Length - start).TrimEnd('\0', ' ');
					foreach (byte b in v)
						values.Add(b);
					break;
			}
			if (values.Count == 1)
				return values[0];
			string[] parts = new string[values.Count];
			for (int i = 0; i < parts.Length; i++)
				parts[i] = values[i].ToString();
			return string.Join(", ", parts);
		}

		private static long Gcd(long a, long b)
		{
			while (b != 0)
			{
				long t = a % b;
				a = b;
				b = t;
			}
			return a;
		}
	}
}
