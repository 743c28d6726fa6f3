using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using Fenrofen.PhotoMesaControl;
using Mono.Data.Sqlite;
using NeoPhotoMesaModel;
using Xunit;

namespace NeoPhotoMesa.Tests
{
	/// <summary>
	/// The Jet database code on its SQLite stand-in (stubs/OleDb): the PhotoFinder import and the
	/// thumbnail cache.
	/// </summary>
	public class OleDbTests : IDisposable
	{
		readonly string root = Path.Combine(Path.GetTempPath(), "pm-oledb-" + Guid.NewGuid().ToString("N"));
		readonly Library lib;

		public OleDbTests()
		{
			Directory.CreateDirectory(root);
			lib = new Library();
			lib.Clear();
		}

		public void Dispose()
		{
			lib.Clear();
			try { Directory.Delete(root, true); } catch (IOException) { }
		}

		string Jpeg(string name)
		{
			string path = Path.Combine(root, name);
			using (Bitmap b = new Bitmap(40, 30))
				b.Save(path, ImageFormat.Jpeg);
			return path;
		}

		/// <summary>
		/// A PhotoFinder database of the stand-in with the columns the import reads; the Photos
		/// rows are (PhotoID, Event, URL, Country, State, City, Rating, Contents), each linked to
		/// collection 10.
		/// </summary>
		string Pdb(string[] photos, string more)
		{
			string path = Path.Combine(root, "lib.pdb");
			using (SqliteConnection c = new SqliteConnection("Data Source=" + path))
			{
				c.Open();
				SqliteCommand cmd = c.CreateCommand();
				cmd.CommandText = "CREATE TABLE Photos (PhotoID INTEGER, Event TEXT, URL TEXT, Country TEXT, State TEXT, City TEXT, Rating BYTE, Contents TEXT);"
					+ "CREATE TABLE Collections (CollectionID INTEGER, Name TEXT, RepresentativePhotoID INTEGER);"
					+ "CREATE TABLE Linkage (CollectionID INTEGER, PhotoID INTEGER);"
					+ "CREATE TABLE People (PersonID INTEGER, FamilyName TEXT, GivenName TEXT);"
					+ "CREATE TABLE Appearance (PhotoID INTEGER, PersonID INTEGER, X INTEGER, Y INTEGER);";
				foreach (string p in photos)
					cmd.CommandText += "INSERT INTO Photos VALUES (" + p + "); INSERT INTO Linkage SELECT 10, Max(PhotoID) FROM Photos;";
				cmd.CommandText += more;
				cmd.ExecuteNonQuery();
			}
			return path;
		}

		[Fact]
		public void PhotoFinderLibraryImportsPhotosCategoriesAndPeople()
		{
			string a = Jpeg("a.jpg"), b = Jpeg("b.jpg");
			string pdb = Pdb(new string[] {
				@"1, 'Trip', '.\a.jpg', 'Japan', NULL, 'Kyoto', 7, '1'",
				"2, NULL, '" + b + "', NULL, NULL, NULL, 3, '2'" },
				"INSERT INTO Collections VALUES (10, 'Holiday', 2);"
				+ "INSERT INTO People VALUES (5, 'Sato', 'Ken'); INSERT INTO Appearance VALUES (1, 5, 45, 30);");
			ArrayList messages = new ArrayList();
			lib.Progress += delegate(object s, ProgressEventArgs e) { messages.Add(e.Message); };

			lib.OpenPhotoFinderLibrary(pdb);

			Assert.Equal("Done !", messages[messages.Count - 1]);
			PhotoInfo pa = Library.photoList[a], pb = Library.photoList[b];
			Assert.NotNull(pa);
			Assert.NotNull(pb);
			Assert.Equal("Trip", pa.Description);
			Assert.Equal(1, pa.ID);
			Assert.Equal(1, pa.PhotoMark); // rating above 5
			Assert.Equal(90, pa.Angle);
			Assert.NotNull(pa.ContainsCategory("Collection:Holiday", true));
			Assert.NotNull(pa.ContainsCategory(@"Location:Japan\Kyoto", true));
			PersonLabelInfoWrapper ken = pa.ContainsPerson("Ken Sato");
			Assert.NotNull(ken);
			Assert.Equal(new PointF(0.45f, 0.3f), ken.Pos);
			Assert.Equal(1, pb.PhotoMark); // the collection's representative
			Assert.Equal(180, pb.Angle);
			Assert.Equal(0, pb.GetPeopleCount);
		}

		[Fact]
		public void PhotoFinderPhotoMissingOnDiskIsSkipped()
		{
			string b = Jpeg("b.jpg");
			string pdb = Pdb(new string[] {
				"1, NULL, '" + Path.Combine(root, "gone.jpg") + "', NULL, NULL, NULL, 0, NULL",
				"2, NULL, '" + b + "', NULL, NULL, NULL, 0, NULL" },
				"INSERT INTO Collections VALUES (10, NULL, NULL);");

			lib.OpenPhotoFinderLibrary(pdb);

			Assert.Single(Library.photoList.Keys);
			Assert.NotNull(Library.photoList[b]);
		}

		/// <summary>The control's own cache, as ThumbnailManager opens it for PMControl.</summary>
		static ThumbnailDB Db(PMControl pm)
		{
			object mgr = typeof(PMControl).GetProperty("ThumbnailManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pm, null);
			return (ThumbnailDB)mgr.GetType().GetProperty("ThumbnailDB", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mgr, null);
		}

		[Fact]
		public void ThumbnailCacheStoresFindsDatesReplacesAndRemovesAcrossStarts()
		{
			// The cache beside the program; the first start copies it out of the control's resources.
			PMControl pm = new PMControl();
			ThumbnailDB db = Db(pm);
			string path = Path.Combine(root, "o'k.jpg");
			DateTime before = DateTime.Now.AddSeconds(-1);
			Assert.False(db.ThumbExists(path, 1));

			db.AddThumb(path, 1, new Bitmap(20, 10));
			Assert.True(db.ThumbExists(path, 1));
			Assert.False(db.ThumbExists(path, 2));
			Assert.InRange(db.GetLastModTime(path, 1), before, DateTime.Now);
			db.AddThumb(path, 1, new Bitmap(30, 10));
			Assert.Equal(30, db.GetThumb(path, 1).Width);
			db.AddThumb(path, 2, new Bitmap(40, 20));
			pm.Shutdown();

			// Second start reads what the first stored.
			pm = new PMControl();
			db = Db(pm);
			Assert.Equal(40, db.GetThumb(path, 2).Width);
			db.RemoveThumb(path, 2);
			Assert.False(db.ThumbExists(path, 2));
			Assert.True(db.ThumbExists(path, 1));
			db.RemoveThumb(path);
			Assert.False(db.ThumbExists(path, 1));
			pm.Shutdown();
		}
	}
}
