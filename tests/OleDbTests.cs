using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Mono.Data.Sqlite;
using NeoPhotoMesaModel;
using Xunit;

namespace NeoPhotoMesa.Tests
{
	/// <summary>
	/// The Jet database code on its SQLite stand-in (stubs/OleDb): the import of a .pdb library.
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
		/// A .pdb database of the stand-in with the columns the import reads; the Photos
		/// rows are (PhotoID, Event, URL, Country, State, City, Rating, Contents), each linked to
		/// collection 10; each other row starts with its table's name.
		/// </summary>
		string Pdb(object[][] photos, params object[][] rows)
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
				cmd.ExecuteNonQuery();
				foreach (object[] p in photos)
				{
					Insert(c, "Photos", p);
					Insert(c, "Linkage", 10, p[0]);
				}
				foreach (object[] r in rows)
				{
					object[] values = new object[r.Length - 1];
					Array.Copy(r, 1, values, 0, values.Length);
					Insert(c, (string)r[0], values);
				}
			}
			return path;
		}

		/// <summary>A row of a table, its values given as parameters.</summary>
		static void Insert(SqliteConnection c, string table, params object[] values)
		{
			SqliteCommand cmd = c.CreateCommand();
			string marks = "?";
			for (int i = 1; i < values.Length; i++)
				marks += ", ?";
			cmd.CommandText = "INSERT INTO " + table + " VALUES (" + marks + ")";
			foreach (object v in values)
				cmd.Parameters.Add(new SqliteParameter { Value = v ?? DBNull.Value });
			cmd.ExecuteNonQuery();
		}

		[Fact]
		public void PhotoFinderLibraryImportsPhotosCategoriesAndPeople()
		{
			string a = Jpeg("a.jpg"), b = Jpeg("b.jpg"), c = Jpeg("c.jpg");
			string pdb = Pdb(new object[][] {
				new object[] { 1, "Trip", @".\a.jpg", "Japan", null, "Kyoto", 7, "1" },
				new object[] { 2, null, b, null, null, null, 3, "2" },
				new object[] { 3, null, c, null, null, null, 0, null } },
				new object[] { "Collections", 10, "Holiday", 2 },
				new object[] { "Collections", 11, "Family", 3 },
				new object[] { "Linkage", 11, 3 },
				new object[] { "People", 5, "Sato", "Ken" },
				new object[] { "Appearance", 1, 5, 45, 30 });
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
			// A photo in two collections: both tags, and the mark of the one it represents.
			PhotoInfo pc = Library.photoList[c];
			Assert.NotNull(pc.ContainsCategory("Collection:Holiday", true));
			Assert.NotNull(pc.ContainsCategory("Collection:Family", true));
			Assert.Equal(1, pc.PhotoMark);
		}

		[Fact]
		public void PhotoFinderPhotoMissingOnDiskIsSkipped()
		{
			string b = Jpeg("b.jpg");
			string pdb = Pdb(new object[][] {
				new object[] { 1, null, Path.Combine(root, "gone.jpg"), null, null, null, 0, null },
				new object[] { 2, null, b, null, null, null, 0, null } },
				new object[] { "Collections", 10, null, null });

			lib.OpenPhotoFinderLibrary(pdb);

			Assert.Single(Library.photoList.Keys);
			Assert.NotNull(Library.photoList[b]);
			// A file that is no database: the import fails, and says so.
			File.WriteAllText(pdb, "no database");
			Assert.ThrowsAny<Exception>(() => lib.OpenPhotoFinderLibrary(pdb));
		}
	}
}
