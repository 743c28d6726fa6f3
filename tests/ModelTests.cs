/*
 * Checks the model directly, without the window: indexing folders, writing metadata into JPEGs,
 * the category tree, and saving and opening library files. Each test gets a unique temporary
 * folder and clears the static library lists before and after. Jpeg builds test photos with
 * System.Drawing and can splice in an EXIF block, so date and orientation reads are tested on
 * known values. FourPhotos sets up a shared fixture of four tagged photos, and Find and Names turn
 * a search into a sorted, comma-joined string of file names for compact asserts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using NeoPhotoMesaModel;
using Xunit;

namespace NeoPhotoMesa.Tests
{
	/// <summary>
	/// The rules that the model's jobs rest on: indexing folders, the library file, searching and
	/// the category tree.
	/// </summary>
	public class ModelTests : IDisposable
	{
		/// <summary>
		/// A GUID in the name keeps test instances from sharing a folder.
		/// </summary>
		readonly string root = Path.Combine(Path.GetTempPath(), "pm-model-" + Guid.NewGuid().ToString("N"));
		readonly Library lib;

		public ModelTests()
		{
			Directory.CreateDirectory(root);
			lib = new Library();
			lib.Clear();
		}

		public void Dispose()
		{
			// The filter lives on the static photo list, so it is reset here or it would hide
			// folders in later tests.
			Library.photoList.Filter = null;
			lib.Clear();
			// A folder that can't be deleted does not fail the test.
			try { Directory.Delete(root, true); } catch (IOException) { }
		}

		#region Helpers

		string Folder(string name)
		{
			string dir = Path.Combine(root, name);
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// A JPEG written by System.Drawing; with a date, an EXIF segment (little-endian) holding
		/// Make, Orientation and DateTimeOriginal goes in after SOI.
		/// </summary>
		static string Jpeg(string dir, string name, int w, int h, DateTime? exifDate = null, int orientation = 1)
		{
			string path = Path.Combine(dir, name);
			using (Bitmap b = new Bitmap(w, h))
			{
				using (Graphics g = Graphics.FromImage(b))
					g.Clear(Color.FromArgb(w % 256, h % 256, 120));
				b.Save(path, ImageFormat.Jpeg);
			}
			if (exifDate != null)
			{
				byte[] make = Encoding.ASCII.GetBytes("TestCam\0");
				byte[] date = Encoding.ASCII.GetBytes(exifDate.Value.ToString("yyyy:MM:dd HH:mm:ss") + "\0");
				MemoryStream tiff = new MemoryStream();
				BinaryWriter t = new BinaryWriter(tiff);
				// TIFF offsets from the block start: 8 header bytes, a 2-byte entry count, three
				// 12-byte entries and a 4-byte next-IFD link put Make at 50; the 8 bytes of
				// "TestCam\0" put the EXIF sub-IFD at 58; its count, one entry and link put the
				// date at 76.
				int makeOff = 8 + 2 + 3 * 12 + 4, exifOff = makeOff + make.Length, dateOff = exifOff + 2 + 12 + 4;
				// "II" marks little-endian, 42 is the TIFF magic, and 8 is the offset of the first
				// IFD.
				t.Write(new byte[] { (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0 });
				t.Write((ushort)3);
				Entry(t, 0x010F, 2, make.Length, makeOff);
				Entry(t, 0x0112, 3, 1, orientation);
				Entry(t, 0x8769, 4, 1, exifOff);
				// A zero next-IFD offset ends each IFD.
				t.Write(0);
				t.Write(make);
				t.Write((ushort)1);
				Entry(t, 0x9003, 2, date.Length, dateOff);
				t.Write(0);
				t.Write(date);
				byte[] file = File.ReadAllBytes(path);
				MemoryStream o = new MemoryStream();
				o.Write(file, 0, 2);
				// The APP1 length counts its own 2 bytes and the 6 bytes of "Exif\0\0" besides the
				// TIFF block.
				int len = (int)tiff.Length + 8;
				o.Write(new byte[] { 0xFF, 0xE1, (byte)(len >> 8), (byte)len }, 0, 4);
				o.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
				tiff.WriteTo(o);
				// The rest of the original file follows the SOI's 2 bytes, so the image data is
				// unchanged.
				o.Write(file, 2, file.Length - 2);
				File.WriteAllBytes(path, o.ToArray());
			}
			return path;
		}

		static void Entry(BinaryWriter t, int tag, int type, int count, int value)
		{
			t.Write((ushort)tag);
			t.Write((ushort)type);
			t.Write(count);
			t.Write(value);
		}

		/// <summary>
		/// Set by FourPhotos; tests that don't call it leave them null.
		/// </summary>
		PhotoInfo a, b, c, d;
		PersonLabelInfo ann, bob;
		CategoryLabelInfo paris, events;
		string f1, f2;

		/// <summary>
		/// Four indexed photos in two folders: a (f1, May 2010, Ann, Paris, favourite), b (f1,
		/// June 2010, Ann and Bob, Events), c (f2, May 2011, Bob, Paris, hidden), d (f2, Jan 2012).
		/// </summary>
		void FourPhotos()
		{
			f1 = Folder("f1");
			f2 = Folder("f2");
			Jpeg(f1, "a.jpg", 80, 60);
			Jpeg(f1, "b.jpg", 60, 80);
			Jpeg(f2, "c.jpg", 100, 50);
			Jpeg(f2, "d.jpg", 50, 50);
			lib.AddPhotosInFolder(f1);
			lib.AddPhotosInFolder(f2);
			a = Library.photoList[Path.Combine(f1, "a.jpg")];
			b = Library.photoList[Path.Combine(f1, "b.jpg")];
			c = Library.photoList[Path.Combine(f2, "c.jpg")];
			d = Library.photoList[Path.Combine(f2, "d.jpg")];
			Library.personList.AddPerson("Ann", "Lee");
			Library.personList.AddPerson("Bob", "Kay");
			ann = Library.personList["Ann Lee"];
			bob = Library.personList["Bob Kay"];
			paris = Library.categoryTree.AddCategory("Places", "Paris", true);
			events = Library.categoryTree.AddCategory("Events", "", true);
			a.CreationDate = new DateTime(2010, 5, 3);
			b.CreationDate = new DateTime(2010, 6, 9);
			c.CreationDate = new DateTime(2011, 5, 1);
			d.CreationDate = new DateTime(2012, 1, 7);
			a.Description = "Eiffel tower at night";
			b.Description = "Birthday";
			a.PhotoMark = 1;
			c.PhotoMark = 2;
			a.AddPerson(ann, PointF.Empty);
			b.AddPerson(ann, PointF.Empty);
			b.AddPerson(bob, PointF.Empty);
			c.AddPerson(bob, PointF.Empty);
			a.AddCategory(paris, new PointF(1, 0));
			c.AddCategory(paris, new PointF(1, 0));
			b.AddCategory(events, new PointF(1, 0));
			// Searches run over every indexed photo, not only a previous result.
			lib.searchPhotoList.SearchDomain = Library.photoList.GetPhotoList;
		}

		static string Names(ICollection photos)
		{
			ArrayList names = new ArrayList();
			foreach (PhotoInfo p in photos)
				names.Add(Path.GetFileNameWithoutExtension(p.Path));
			names.Sort();
			// Sorted names make the result independent of the order the search returns photos in.
			return string.Join(",", (string[])names.ToArray(typeof(string)));
		}

		string Find(string[] text = null, string[] folders = null, PersonLabelInfo[] people = null, bool peopleAnd = true,
			CategoryLabelInfo[] cats = null, bool catAnd = true, int[] years = null, string[] months = null)
		{
			lib.searchPhotoList.Search(true, text, folders, people, peopleAnd, cats, catAnd, years, months);
			return Names(lib.searchPhotoList.SearchResult);
		}

		#endregion

		#region Rules

		[Fact]
		public void IndexingSkipsNonImagesExcludedFoldersAndRereadsChangedFiles()
		{
			string dir = Folder("mixed");
			string photo = Jpeg(dir, "photo.jpg", 30, 20);
			// Giving the second write a later write time than the first lets the re-index see the
			// file as changed.
			File.SetLastWriteTime(photo, new DateTime(2015, 1, 1));
			File.WriteAllText(Path.Combine(dir, "broken.jpg"), "this is no image");
			File.WriteAllText(Path.Combine(dir, "notes.txt"), "text");
			string skipped = Folder("skipped");
			Jpeg(skipped, "hidden.jpg", 30, 20);
			// Folders named "skipped" are excluded from indexing.
			Library.photoList.Filter = new ArrayList(new[] { "skipped" });

			lib.AddPhotosInFolder(dir);
			lib.AddPhotosInFolder(skipped);
			Assert.Equal("photo", Names(Library.photoList.GetPhotoList));
			// The broken .jpg is not indexed and reports an error when read alone.
			Assert.False(new PhotoInfo(Path.Combine(dir, "broken.jpg")).NoError);

			PhotoInfo p = Library.photoList[photo];
			int changes = 0;
			p.PhotoChanged += delegate { changes++; };
			// The photo is rewritten with an EXIF date and orientation 8, which must be read back
			// as an angle of 270.
			Jpeg(dir, "photo.jpg", 30, 20, new DateTime(2001, 2, 3, 4, 5, 6), 8);
			File.SetLastWriteTime(photo, new DateTime(2016, 1, 1));
			lib.AddPhotosInFolder(dir);
			// Re-indexing updates the existing PhotoInfo in place and raises PhotoChanged once.
			Assert.Same(p, Library.photoList[photo]);
			Assert.Equal(new DateTime(2001, 2, 3, 4, 5, 6), p.CreationDate);
			Assert.Equal(270, p.Angle);
			Assert.Equal(1, changes);
		}

		[Fact]
		public void MetadataIsWrittenIntoTheJpegAndReadBack()
		{
			string dir = Folder("meta");
			string path = Jpeg(dir, "cam.jpg", 64, 48, new DateTime(2009, 9, 9, 9, 9, 9), 1);
			PhotoInfo p = new PhotoInfo(path);
			int changes = 0;
			p.PhotoChanged += delegate { changes++; };
			Assert.False(p.HasMetadata());
			byte[] before = File.ReadAllBytes(path);

			p.Description = "Harbour at dawn";
			p.Angle = 180;
			p.CreationDate = new DateTime(2008, 7, 6, 5, 4, 3);
			// Each of the three property changes raised its own PhotoChanged event.
			Assert.Equal(3, changes);
			Assert.True(p.PhotoInfoChanged);
			Assert.True(p.HasMetadata());
			Assert.True(p.SetPhotoMetaData());
			Assert.False(p.PhotoInfoChanged);
			Assert.Equal(File.GetLastWriteTime(path), p.ModifiedDate);

			PhotoInfo q = new PhotoInfo(path);
			Assert.Equal("Harbour at dawn", q.Description);
			Assert.Equal(180, q.Angle);
			Assert.Equal(new DateTime(2008, 7, 6, 5, 4, 3), q.CreationDate);
			Assert.Equal(64, q.Width);
			using (Image img = Image.FromFile(path))
				Assert.Contains(0x010F, img.PropertyIdList);
			byte[] after = File.ReadAllBytes(path);
			// The last 200 bytes, which hold image data, are identical, so the save rewrote only
			// the metadata.
			Assert.Equal(Convert.ToBase64String(before, before.Length - 200, 200), Convert.ToBase64String(after, after.Length - 200, 200));

			// HoldEvent stops PhotoChanged (the count stays 3) while the change is still written.
			p.HoldEvent = true;
			p.Description = "";
			Assert.Equal(3, changes);
			Assert.True(p.SetPhotoMetaData());
			Assert.False(p.PhotoInfoChanged);
			Assert.Equal("", new PhotoInfo(path).Description);
			File.Delete(path);
			p.HoldEvent = false;
			p.PhotoMark = 1;
			// With the file deleted, the write fails and the photo stays marked as changed, so a
			// later save can retry it.
			Assert.False(p.SetPhotoMetaData());
			Assert.True(p.PhotoInfoChanged);
		}

		[Fact]
		public void CategoryTreeKeepsNamesEventsChecksAndPhotoTagsInStep()
		{
			FourPhotos();
			CategoryTree tree = Library.categoryTree;
			ArrayList added = new ArrayList(), updated = new ArrayList();
			int afterCheck = 0;
			tree.CategoryAdded += (s, e) => added.Add(e.CLI.FullName);
			tree.CategoryUpdated += (s, e) => updated.Add(e.FullName + ">" + e.UpdatedName);
			tree.AfterCheck += (s, e) => afterCheck++;

			CategoryLabelInfo louvre = tree.AddCategory("Places", "Paris\\Louvre\\Hall", true);
			// Places:Paris already exists, so only the two new levels raise CategoryAdded, parent
			// first.
			Assert.Equal("Places:Paris\\Louvre,Places:Paris\\Louvre\\Hall", string.Join(",", (string[])added.ToArray(typeof(string))));
			// Adding an existing path returns the same object and raises nothing.
			Assert.Same(louvre, tree.AddCategory("Places", "Paris\\Louvre\\Hall", false));
			Assert.True(tree.IsSameNodeName(tree.FindTreeNode("Places:"), "Events"));
			Assert.False(tree.IsSameNodeName(tree.FindTreeNode("Places:"), null));
			b.AddCategory(louvre, new PointF(1, 0));

			// Renaming a node raises CategoryUpdated for it and for each descendant, and rewrites
			// their full names.
			tree.ChangeCategoryNode(tree.FindTreeNode("Places:Paris"), "Lutetia");
			Assert.Equal("Places:Lutetia\\Louvre\\Hall", louvre.FullName);
			Assert.True(updated.Contains("Places:Paris>Lutetia"));
			Assert.True(updated.Contains("Places:Paris\\Louvre\\Hall>Hall"));
			Assert.Equal("a", Find(cats: new[] { tree.FindCategory("Places:Lutetia") }));
			Assert.NotNull(a.ContainsCategory("Places:Lutetia", false));
			// ContainsCategory matches the full name or the name alone.
			Assert.NotNull(a.ContainsCategory("Lutetia", false));
			Assert.NotNull(b.ContainsCategoryChildOf(tree.FindCategory("Places:")));

			tree.MoveCategoryTo(tree.FindTreeNode("Places:Lutetia\\Louvre"), events);
			Assert.Equal("Events:Louvre\\Hall", louvre.FullName);
			Assert.Same(louvre, b.ContainsCategoryChildOf(events).CLI);
			// Moving a node under its own descendant leaves the tree unchanged.
			tree.MoveCategoryTo(tree.FindTreeNode("Events:"), louvre);
			Assert.Equal("Events:Louvre\\Hall", louvre.FullName);

			tree.CheckCategory(louvre, true);
			Assert.True(tree.FindTreeNode("Events:Louvre\\Hall").Checked);
			tree.UnCheck();
			Assert.False(tree.FindTreeNode("Events:Louvre\\Hall").Checked);
			// CheckCategory and UnCheck change the check marks without raising AfterCheck; setting
			// Checked directly raises it.
			Assert.Equal(0, afterCheck);
			tree.FindTreeNode("Events:").Checked = true;
			Assert.Equal(1, afterCheck);

			int colour = tree.FindTreeNode("Events:").ImageIndex;
			tree.RemoveCategory(events);
			Assert.Null(tree.FindCategory("Events:Louvre\\Hall"));
			tree.AddCategory("Tags", "", true);
			// A new root reuses the image index freed by the removed root.
			Assert.Equal(colour, tree.FindTreeNode("Tags:").ImageIndex);
			// Removing a category also removes it and its children from photos' tags.
			Assert.Equal(0, b.GetCategoriesCount);
			Assert.Equal(0, louvre.Count);
			Library.personList.RemovePerson(ann);
			Assert.Null(a.ContainsPerson(ann));
			// Removing a person also takes them off photos; b keeps only Bob.
			Assert.Equal(1, b.GetPeopleCount);
		}

		[Fact]
		public void LibraryFileOfAnotherProgramOrWithMissingPhotosLoadsWhatItCan()
		{
			FourPhotos();
			string file = Path.Combine(root, "lib.photomesadb");
			lib.SaveLibrary(file);
			// A save that cannot write the file tells its caller.
			Assert.ThrowsAny<Exception>(() => lib.SaveLibrary(root));
			File.Delete(d.Path);
			Library lib2 = new Library();
			lib2.OpenLibrary(file);
			Assert.Equal("a,b,c", Names(Library.photoList.GetPhotoList));
			// The photo deleted from disk is left out of the loaded list and recorded in
			// RemovedPhotoPaths.
			Assert.True(lib2.RemovedPhotoPaths.Contains(d.Path));

			File.WriteAllText(file, File.ReadAllText(file).Replace("Software=\"NeoPhotoMesa\"", "Software=\"Other\""));
			lib2.OpenLibrary(file);
			// A file written by other software is not loaded: the photos and categories stay
			// empty.
			Assert.Equal(0, Library.photoList.Count);
			Assert.Equal(0, Library.categoryTree.Count);
		}

		#endregion
	}
}
