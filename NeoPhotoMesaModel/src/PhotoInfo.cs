using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace NeoPhotoMesaModel
{
	/// <summary>
	/// One photo of the library: its file, dates, caption, orientation, size, mark, and the people
	/// and categories tagged on it with their positions (fractions of the unrotated image).
	/// Every change of the annotations raises PhotoChanged and marks the photo's file metadata as
	/// changed, unless HoldEvent is set.
	/// </summary>
	public class PhotoInfo
	{
		private int id;
		private string path = "";
		private DateTime creationDate;
		private DateTime modifiedDate;
		private string description = "";
		private int orientation;
		private int width;
		private int height;
		private float aspectRatio;
		private int photoMark;
		private bool noError = true;
		private bool photoInfoChanged;
		private bool holdEvent;
		private ArrayList people = new ArrayList();
		private ArrayList categories = new ArrayList();

		public event EventHandler PhotoChanged;
		public event PhotoPersonAddedEventHandler PersonAdded;
		public event PhotoPersonRemovedEventHandler PersonRemoved;
		public event PhotoCategoryAddedEventHandler CategoryAdded;
		public event PhotoCategoryRemovedEventHandler CategoryRemoved;

		public PhotoInfo()
		{
		}

		/// <summary>
		/// Reads the photo's metadata from the file; NoError is false when it is no readable image.
		/// </summary>
		public PhotoInfo(string path)
		{
			this.path = path;
			GetPhotoMetaData(path);
			photoInfoChanged = false;
		}

		#region Properties

		public int ID
		{
			get { return id; }
			set { id = value; }
		}

		public string Path
		{
			get { return path; }
			set { path = value; }
		}

		/// <summary>
		/// The folder of the photo without a trailing separator.
		/// </summary>
		public string Folder
		{
			get { return Library.GetPath(path); }
		}

		public DateTime CreationDate
		{
			get { return creationDate; }
			set
			{
				if (creationDate != value)
				{
					creationDate = value;
					OnPhotoChanged();
				}
			}
		}

		/// <summary>
		/// The file's last write time when its metadata was last read or written.
		/// </summary>
		public DateTime ModifiedDate
		{
			get { return modifiedDate; }
			set { modifiedDate = value; }
		}

		public string Description
		{
			get { return description; }
			set
			{
				string text = (value == null) ? "" : value;
				if (description != text)
				{
					description = text;
					OnPhotoChanged();
				}
			}
		}

		/// <summary>
		/// EXIF orientation: 0 unknown, 1 normal, 3 turned 180, 6 turned 90 clockwise, 8 turned 270.
		/// </summary>
		public int Orientation
		{
			get { return orientation; }
			set
			{
				if (orientation != value)
				{
					orientation = value;
					OnPhotoChanged();
				}
			}
		}

		/// <summary>
		/// The clockwise rotation in degrees (0, 90, 180, 270), read from and written to Orientation.
		/// </summary>
		public int Angle
		{
			get
			{
				switch (orientation)
				{
					case 6: return 90;
					case 3: return 180;
					case 8: return 270;
					default: return 0;
				}
			}
			set
			{
				switch (value)
				{
					case 90: Orientation = 6; break;
					case 180: Orientation = 3; break;
					case 270: Orientation = 8; break;
					default: Orientation = 1; break;
				}
			}
		}

		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		public int Height
		{
			get { return height; }
			set { height = value; }
		}

		/// <summary>
		/// Width divided by height.
		/// </summary>
		public float AspectRatio
		{
			get { return aspectRatio; }
			set { aspectRatio = value; }
		}

		/// <summary>
		/// 0 normal, 1 favourite, 2 hidden.
		/// </summary>
		public int PhotoMark
		{
			get { return photoMark; }
			set
			{
				if (photoMark != value)
				{
					photoMark = value;
					OnPhotoChanged();
				}
			}
		}

		public bool NoError
		{
			get { return noError; }
		}

		/// <summary>
		/// True while the metadata held here differs from what was last written to the file.
		/// </summary>
		public bool PhotoInfoChanged
		{
			get { return photoInfoChanged; }
			set { photoInfoChanged = value; }
		}

		/// <summary>
		/// While true, changes raise no PhotoChanged and leave PhotoInfoChanged alone.
		/// </summary>
		public bool HoldEvent
		{
			get { return holdEvent; }
			set { holdEvent = value; }
		}

		public ArrayList GetPeople
		{
			get { return people; }
		}

		public int GetPeopleCount
		{
			get { return people.Count; }
		}

		public ArrayList GetCategories
		{
			get { return categories; }
		}

		public int GetCategoriesCount
		{
			get { return categories.Count; }
		}

		#endregion

		#region People and categories

		/// <summary>
		/// Tags the person once; (0,0) means not placed on the photo.
		/// </summary>
		public void AddPerson(PersonLabelInfo pli, PointF pos)
		{
			if (pli != null && ContainsPerson(pli) == null)
			{
				people.Add(new PersonLabelInfoWrapper(pli, pos));
				pli.Count++;
				if (PersonAdded != null)
					PersonAdded(this, new PhotoItemChangedEventArgs(pli));
				OnPhotoChanged();
			}
		}

		public void RemovePerson(PersonLabelInfo pli)
		{
			PersonLabelInfoWrapper w = ContainsPerson(pli);
			if (w != null)
			{
				people.Remove(w);
				pli.Count--;
				if (PersonRemoved != null)
					PersonRemoved(this, new PhotoItemChangedEventArgs(pli));
				OnPhotoChanged();
			}
		}

		public void RemoveAllPersons()
		{
			foreach (PersonLabelInfoWrapper w in new ArrayList(people))
				RemovePerson(w.PLI);
		}

		public void MovePerson(PersonLabelInfo pli, PointF pos)
		{
			PersonLabelInfoWrapper w = ContainsPerson(pli);
			if (w != null)
			{
				w.Pos = pos;
				OnPhotoChanged();
			}
		}

		/// <summary>
		/// Places the person at (x,y), tagging it first when it is not on the photo yet. (x,y) are
		/// fractions of the photo as shown, turned by its orientation (a thumbnail, the mouse over
		/// the photo); the tag keeps them as fractions of the unturned photo.
		/// </summary>
		public void LocatePerson(PersonLabelInfo pli, float x, float y)
		{
			PointF pos = Unturned(x, y);
			if (ContainsPerson(pli) == null)
				AddPerson(pli, pos);
			else
				MovePerson(pli, pos);
		}

		private PointF Unturned(float x, float y)
		{
			switch (orientation)
			{
				case 6: return new PointF(y, 1 - x);
				case 3: return new PointF(1 - x, 1 - y);
				case 8: return new PointF(1 - y, x);
				default: return new PointF(x, y);
			}
		}

		public PersonLabelInfoWrapper ContainsPerson(PersonLabelInfo pli)
		{
			foreach (PersonLabelInfoWrapper w in people)
			{
				if (w.PLI == pli)
					return w;
			}
			return null;
		}

		/// <summary>
		/// Finds the person by the text of its label.
		/// </summary>
		public PersonLabelInfoWrapper ContainsPerson(string label)
		{
			foreach (PersonLabelInfoWrapper w in people)
			{
				if (w.PLI.Text == label)
					return w;
			}
			return null;
		}

		/// <summary>
		/// Tags the category once; (1,0) means not placed on the photo.
		/// </summary>
		public void AddCategory(CategoryLabelInfo cli, PointF pos)
		{
			if (cli != null && ContainsSameCategoryAs(cli) == null)
			{
				categories.Add(new CategoryLabelInfoWrapper(cli, pos));
				cli.Count++;
				if (CategoryAdded != null)
					CategoryAdded(this, new PhotoItemChangedEventArgs(cli));
				OnPhotoChanged();
			}
		}

		public void RemoveCategory(CategoryLabelInfo cli)
		{
			CategoryLabelInfoWrapper w = ContainsSameCategoryAs(cli);
			if (w != null)
			{
				categories.Remove(w);
				w.CLI.Count--;
				if (CategoryRemoved != null)
					CategoryRemoved(this, new PhotoItemChangedEventArgs(w.CLI));
				OnPhotoChanged();
			}
		}

		public void RemoveAllCategories()
		{
			foreach (CategoryLabelInfoWrapper w in new ArrayList(categories))
				RemoveCategory(w.CLI);
		}

		public void MoveCategory(CategoryLabelInfo cli, PointF pos)
		{
			CategoryLabelInfoWrapper w = ContainsSameCategoryAs(cli);
			if (w != null)
			{
				w.Pos = pos;
				OnPhotoChanged();
			}
		}

		/// <summary>
		/// As LocatePerson: (x,y) as shown, kept as fractions of the unturned photo.
		/// </summary>
		public void LocateCategory(CategoryLabelInfo cli, float x, float y)
		{
			PointF pos = Unturned(x, y);
			if (ContainsSameCategoryAs(cli) == null)
				AddCategory(cli, pos);
			else
				MoveCategory(cli, pos);
		}

		/// <summary>
		/// The tag of the category with the same full name, or null.
		/// </summary>
		public CategoryLabelInfoWrapper ContainsSameCategoryAs(CategoryLabelInfo cli)
		{
			if (cli != null)
			{
				foreach (CategoryLabelInfoWrapper w in categories)
				{
					if (w.CLI == cli || w.CLI.FullName == cli.FullName)
						return w;
				}
			}
			return null;
		}

		/// <summary>
		/// With and, whether the photo has all of the categories; otherwise whether it has any.
		/// </summary>
		public bool ContainsSameCategoryAs(CategoryLabelInfo[] clis, bool and)
		{
			foreach (CategoryLabelInfo cli in clis)
			{
				bool has = ContainsSameCategoryAs(cli) != null;
				if (and && !has)
					return false;
				if (!and && has)
					return true;
			}
			return and;
		}

		/// <summary>
		/// The first tag of a category below cli ("Root:A\B" is below "Root:" and "Root:A").
		/// </summary>
		public CategoryLabelInfoWrapper ContainsCategoryChildOf(CategoryLabelInfo cli)
		{
			if (cli != null)
			{
				string prefix = (cli.Value == "") ? cli.FullName : cli.FullName + "\\";
				foreach (CategoryLabelInfoWrapper w in categories)
				{
					if (w.CLI.FullName != cli.FullName && w.CLI.FullName.StartsWith(prefix))
						return w;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds a category by the text shown on a thumbnail label: its full name, or, unless
		/// fullNameOnly, its own name.
		/// </summary>
		public CategoryLabelInfoWrapper ContainsCategory(string label, bool fullNameOnly)
		{
			foreach (CategoryLabelInfoWrapper w in categories)
			{
				if (w.CLI.FullName == label || (!fullNameOnly && w.CLI.Text == label))
					return w;
			}
			return null;
		}

		#endregion

		#region Search predicates

		/// <summary>
		/// With and, whether all the people are tagged on the photo; otherwise whether any is.
		/// </summary>
		public bool HasPeople(PersonLabelInfo[] plis, bool and)
		{
			foreach (PersonLabelInfo pli in plis)
			{
				bool has = ContainsPerson(pli) != null;
				if (and && !has)
					return false;
				if (!and && has)
					return true;
			}
			return and;
		}

		/// <summary>
		/// Whether every word occurs, ignoring case, in the path, the description or the name of a
		/// person or category of the photo.
		/// </summary>
		public bool HasText(string[] words)
		{
			StringBuilder text = new StringBuilder(path).Append('\n').Append(description);
			foreach (PersonLabelInfoWrapper w in people)
				text.Append('\n').Append(w.PLI.Text);
			foreach (CategoryLabelInfoWrapper w in categories)
				text.Append('\n').Append(w.CLI.FullName);
			string all = text.ToString().ToLower();
			foreach (string word in words)
			{
				if (all.IndexOf(word.ToLower()) < 0)
					return false;
			}
			return true;
		}

		public bool IsInFolder(string[] folders)
		{
			return Array.IndexOf(folders, Folder) >= 0;
		}

		/// <summary>
		/// Whether the photo's folder is one of folders or, with includeSubfolders, starts with one.
		/// </summary>
		public bool IsInFolder(ArrayList folders, bool includeSubfolders)
		{
			string folder = Folder;
			foreach (string f in folders)
			{
				if (folder == f || (includeSubfolders && folder.StartsWith(f)))
					return true;
			}
			return false;
		}

		public bool IsInYear(int[] years)
		{
			return Array.IndexOf(years, creationDate.Year) >= 0;
		}

		/// <summary>
		/// Months are full month names of the current culture.
		/// </summary>
		public bool IsInMonth(string[] months)
		{
			return Array.IndexOf(months, creationDate.ToString("MMMM")) >= 0;
		}

		#endregion

		#region File metadata

		private const int TagDescription = 0x010E;
		private const int TagOrientation = 0x0112;
		private const int TagExifIfd = 0x8769;
		private const int TagDateTimeOriginal = 0x9003;
		private const string ExifDateFormat = "yyyy:MM:dd HH:mm:ss";

		/// <summary>
		/// Whether the photo has something to write into its file: a caption or a rotation.
		/// </summary>
		public bool HasMetadata()
		{
			return description.Trim() != "" || orientation > 1;
		}

		/// <summary>
		/// Reads size, orientation, date (EXIF DateTimeOriginal, else the file's last write time)
		/// and caption from the file. Raises PhotoChanged when one of them changed.
		/// </summary>
		public void GetPhotoMetaData(string path)
		{
			try
			{
				DateTime date = File.GetLastWriteTime(path);
				int orient = 0;
				string descr = description;
				// Loaded from the file rather than a stream: libgdiplus reads the EXIF entries only then.
				using (Image img = Image.FromFile(path))
				{
					width = img.Width;
					height = img.Height;
					aspectRatio = (height > 0) ? (float)width / height : 0;
					foreach (PropertyItem item in img.PropertyItems)
					{
						if (item.Value == null || item.Value.Length == 0)
							continue;
						string s = (item.Type == 2) ? Encoding.UTF8.GetString(item.Value).TrimEnd('\0', ' ') : null;
						// libgdiplus hands the value over in the file's byte order; 1..8 fits one byte.
						if (item.Id == TagOrientation && item.Value.Length >= 2)
							orient = (item.Value[0] != 0) ? item.Value[0] : item.Value[1];
						else if (item.Id == TagDescription && s != null && s.Trim() != "")
							descr = s;
						else if (item.Id == TagDateTimeOriginal && s != null)
						{
							DateTime d;
							if (DateTime.TryParseExact(s, ExifDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
								date = d;
						}
					}
				}
				modifiedDate = File.GetLastWriteTime(path);
				noError = true;
				if (date != creationDate || orient != orientation || descr != description)
				{
					creationDate = date;
					orientation = orient;
					description = descr;
					if (!holdEvent && PhotoChanged != null)
						PhotoChanged(this, new EventArgs());
				}
			}
			catch (Exception)
			{
				noError = false;
			}
		}

		/// <summary>
		/// Writes caption, date and orientation into the file's EXIF data. A JPEG keeps its image
		/// data and its other EXIF entries; a TIFF goes through GDI+ and is saved again; the other
		/// formats hold no EXIF data and are left as they are. Returns false when the file could not
		/// be written.
		/// </summary>
		public bool SetPhotoMetaData()
		{
			try
			{
				byte[] file = File.ReadAllBytes(path);
				if (file.Length > 4 && file[0] == 0xFF && file[1] == 0xD8)
					File.WriteAllBytes(path, WriteJpegExif(file));
				else if (file.Length > 4 && (file[0] == 'I' || file[0] == 'M') && file[1] == file[0])
					SaveWithPropertyItems(file);
				modifiedDate = File.GetLastWriteTime(path);
				photoInfoChanged = false;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private void SaveWithPropertyItems(byte[] file)
		{
			using (MemoryStream ms = new MemoryStream(file))
			using (Image img = Image.FromStream(ms))
			{
				ImageFormat format = img.RawFormat;
				if (description != "")
					img.SetPropertyItem(NewPropertyItem(TagDescription, 2, Encoding.UTF8.GetBytes(description + "\0")));
				else if (Array.IndexOf(img.PropertyIdList, TagDescription) >= 0)
					img.RemovePropertyItem(TagDescription);
				if (orientation > 0)
					img.SetPropertyItem(NewPropertyItem(TagOrientation, 3, BitConverter.GetBytes((ushort)orientation)));
				if (creationDate != new DateTime(0))
					img.SetPropertyItem(NewPropertyItem(TagDateTimeOriginal, 2, Encoding.ASCII.GetBytes(creationDate.ToString(ExifDateFormat, CultureInfo.InvariantCulture) + "\0")));
				img.Save(path, format);
			}
		}

		// PropertyItem has no public constructor.
		private static PropertyItem NewPropertyItem(int id, short type, byte[] value)
		{
			PropertyItem item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
			item.Id = id;
			item.Type = type;
			item.Len = value.Length;
			item.Value = value;
			return item;
		}

		/// <summary>
		/// One entry of an EXIF directory: its value bytes in the file's byte order, the directory it
		/// points to (Exif, GPS, interoperability) or the thumbnail it points to.
		/// </summary>
		private class ExifTag
		{
			public int Id;
			public int Type;
			public int Count;
			public byte[] Data;
			public SortedList<int, ExifTag> Sub;
			public byte[] Blob;
		}

		private static readonly int[] exifTypeSizes = { 1, 1, 1, 2, 4, 8, 1, 1, 2, 4, 8, 4, 8 };

		private static int Get(byte[] b, int pos, int n, bool le)
		{
			int v = 0;
			for (int i = 0; i < n; i++)
				v |= b[pos + (le ? i : n - 1 - i)] << (8 * i);
			return v;
		}

		private static void Put(byte[] b, int pos, int n, int v, bool le)
		{
			for (int i = 0; i < n; i++)
				b[pos + (le ? i : n - 1 - i)] = (byte)(v >> (8 * i));
		}

		/// <summary>
		/// Returns the JPEG with its EXIF segment (APP1) replaced, or added after SOI and APP0,
		/// holding this photo's caption, orientation and date besides the entries it had.
		/// </summary>
		private byte[] WriteJpegExif(byte[] file)
		{
			int pos = 2, exifStart = -1, exifEnd = -1, insert = 2;
			while (pos + 4 <= file.Length && file[pos] == 0xFF && file[pos + 1] != 0xDA && file[pos + 1] != 0xD9)
			{
				int end = pos + 2 + ((file[pos + 2] << 8) | file[pos + 3]);
				if (file[pos + 1] == 0xE1 && exifStart < 0 && end - pos > 10 && Encoding.ASCII.GetString(file, pos + 4, 6) == "Exif\0\0")
				{
					exifStart = pos;
					exifEnd = end;
				}
				else if (file[pos + 1] == 0xE0 && insert == pos)
					insert = end;
				pos = end;
			}

			bool le = true;
			SortedList<int, ExifTag> ifd0 = new SortedList<int, ExifTag>();
			SortedList<int, ExifTag> ifd1 = null;
			if (exifStart >= 0)
			{
				byte[] old = new byte[exifEnd - exifStart - 10];
				Array.Copy(file, exifStart + 10, old, 0, old.Length);
				le = old[0] == 'I';
				int next;
				ifd0 = ReadIfd(old, Get(old, 4, 4, le), le, out next);
				if (next > 0 && next < old.Length)
					ifd1 = ReadIfd(old, next, le, out next);
			}

			SetTag(ifd0, TagDescription, 2, description == "" ? null : Encoding.UTF8.GetBytes(description + "\0"));
			byte[] orient = new byte[2];
			Put(orient, 0, 2, orientation, le);
			SetTag(ifd0, TagOrientation, 3, orientation > 0 ? orient : null);
			if (creationDate != new DateTime(0))
			{
				if (!ifd0.ContainsKey(TagExifIfd))
				{
					SetTag(ifd0, TagExifIfd, 4, new byte[4]);
					ifd0[TagExifIfd].Sub = new SortedList<int, ExifTag>();
				}
				SetTag(ifd0[TagExifIfd].Sub, TagDateTimeOriginal, 2, Encoding.ASCII.GetBytes(creationDate.ToString(ExifDateFormat, CultureInfo.InvariantCulture) + "\0"));
			}

			byte[] tiff = new byte[65526];
			tiff[0] = tiff[1] = (byte)(le ? 'I' : 'M');
			Put(tiff, 2, 2, 42, le);
			Put(tiff, 4, 4, 8, le);
			int len = 8;
			WriteIfd(tiff, ref len, ifd0, le);
			if (ifd1 != null)
				Put(tiff, 8 + 2 + 12 * ifd0.Count, 4, WriteIfd(tiff, ref len, ifd1, le), le);

			int cut = (exifStart >= 0) ? exifStart : insert;
			int rest = (exifStart >= 0) ? exifEnd : insert;
			byte[] result = new byte[cut + 10 + len + file.Length - rest];
			Array.Copy(file, 0, result, 0, cut);
			result[cut] = 0xFF;
			result[cut + 1] = 0xE1;
			Put(result, cut + 2, 2, len + 8, false);
			Encoding.ASCII.GetBytes("Exif\0\0", 0, 6, result, cut + 4);
			Array.Copy(tiff, 0, result, cut + 10, len);
			Array.Copy(file, rest, result, cut + 10 + len, file.Length - rest);
			return result;
		}

		private static void SetTag(SortedList<int, ExifTag> ifd, int id, int type, byte[] data)
		{
			if (data == null)
			{
				ifd.Remove(id);
				return;
			}
			ExifTag tag = new ExifTag();
			tag.Id = id;
			tag.Type = type;
			tag.Count = data.Length / exifTypeSizes[type];
			tag.Data = data;
			ifd[id] = tag;
		}

		private static SortedList<int, ExifTag> ReadIfd(byte[] t, int off, bool le, out int next)
		{
			SortedList<int, ExifTag> ifd = new SortedList<int, ExifTag>();
			int n = Get(t, off, 2, le);
			for (int i = 0; i < n; i++)
			{
				int e = off + 2 + 12 * i;
				ExifTag tag = new ExifTag();
				tag.Id = Get(t, e, 2, le);
				tag.Type = Get(t, e + 2, 2, le);
				tag.Count = Get(t, e + 4, 4, le);
				int size = tag.Count * ((tag.Type < exifTypeSizes.Length) ? exifTypeSizes[tag.Type] : 1);
				tag.Data = new byte[size];
				Array.Copy(t, (size <= 4) ? e + 8 : Get(t, e + 8, 4, le), tag.Data, 0, size);
				if (tag.Id == TagExifIfd || tag.Id == 0x8825 || tag.Id == 0xA005)
				{
					int sub;
					tag.Sub = ReadIfd(t, Get(t, e + 8, 4, le), le, out sub);
				}
				ifd[tag.Id] = tag;
			}
			next = Get(t, off + 2 + 12 * n, 4, le);
			// A thumbnail is found through its offset (0x0201) and length (0x0202).
			if (ifd.ContainsKey(0x0201) && ifd.ContainsKey(0x0202))
			{
				ExifTag thumb = ifd[0x0201];
				thumb.Blob = new byte[Get(ifd[0x0202].Data, 0, 4, le)];
				Array.Copy(t, Get(thumb.Data, 0, 4, le), thumb.Blob, 0, thumb.Blob.Length);
			}
			return ifd;
		}

		/// <summary>
		/// Writes the directory at the end of b, then the values that do not fit in an entry, then
		/// the directories and thumbnail it points to; returns the directory's offset.
		/// </summary>
		private static int WriteIfd(byte[] b, ref int len, SortedList<int, ExifTag> ifd, bool le)
		{
			len += len & 1;
			int start = len;
			Put(b, start, 2, ifd.Count, le);
			len += 2 + 12 * ifd.Count + 4;
			Put(b, len - 4, 4, 0, le);
			int i = 0;
			foreach (ExifTag tag in ifd.Values)
			{
				int e = start + 2 + 12 * i++;
				Put(b, e, 2, tag.Id, le);
				Put(b, e + 2, 2, tag.Type, le);
				Put(b, e + 4, 4, tag.Count, le);
				Put(b, e + 8, 4, 0, le);
				if (tag.Data.Length <= 4)
					Array.Copy(tag.Data, 0, b, e + 8, tag.Data.Length);
				else
				{
					len += len & 1;
					Array.Copy(tag.Data, 0, b, len, tag.Data.Length);
					Put(b, e + 8, 4, len, le);
					len += tag.Data.Length;
				}
			}
			i = 0;
			foreach (ExifTag tag in ifd.Values)
			{
				int e = start + 2 + 12 * i++;
				if (tag.Sub != null)
					Put(b, e + 8, 4, WriteIfd(b, ref len, tag.Sub, le), le);
				else if (tag.Blob != null)
				{
					Array.Copy(tag.Blob, 0, b, len, tag.Blob.Length);
					Put(b, e + 8, 4, len, le);
					len += tag.Blob.Length;
				}
			}
			return start;
		}

		#endregion

		private void OnPhotoChanged()
		{
			if (!holdEvent)
			{
				photoInfoChanged = true;
				if (PhotoChanged != null)
					PhotoChanged(this, new EventArgs());
			}
		}
	}
}
