/*
 * Runs the real program through ProgramHarness, with photos written into a temporary documents
 * folder, and checks its library jobs: the first start, opening and saving libraries, adding
 * folders, auto-save, exit, window-state restore, the thumbnail cache and web export. Each test
 * calls h.Run with a delegate whose checks see the running program, and checks after Run see what
 * it left on disk. File dialogs are answered by AnswerFileDialog from the answers queue, and their
 * titles are logged in asked so a test can assert how often it was asked for a name. The model's
 * static lists are reset in the constructor so each test starts empty.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using NeoPhotoMesaModel;
using NeoPhotoMesaView;
using Xunit;

namespace NeoPhotoMesa.Tests
{
	/// <summary>
	/// The library jobs of the File menu, of the start and of the exit in the
	/// running program, on photos the tests write into a temporary documents folder.
	/// </summary>
	public class LibraryJobsTests : IDisposable
	{
		/// <summary>
		/// Matched against a form's Text to tell the program's two file dialogs apart from any
		/// other window.
		/// </summary>
		const string SaveAsTitle = "Save PhotoMesa Library As", OpenTitle = "Open Photo Library";
		readonly ProgramHarness h = new ProgramHarness();
		readonly string photos;
		readonly string[] paths;
		/// <summary>The titles of the file dialogs the program opened, in order.</summary>
		readonly ArrayList asked = new ArrayList();
		/// <summary>What the user types into the next file dialogs; null, or none left, cancels one.</summary>
		readonly Queue answers = new Queue();
		/// <summary>
		/// The dialog form answered most recently; it stays set until Hidden sees that form become
		/// invisible.
		/// </summary>
		Form answered;

		public LibraryJobsTests()
		{
			// The photos folder is created inside the harness's documents folder, so every file
			// the tests write stays in the temporary tree.
			photos = Path.Combine(h.Documents, "photos");
			string[] top = ProgramHarness.WritePhotos(photos, 2);
			// Holds two photos at the top of the folder and one in "sub", so a search on the
			// sub-folder shows 1 of the 3 photos.
			paths = new string[] { top[0], top[1], ProgramHarness.WritePhotos(Path.Combine(photos, "sub"), 1)[0] };
			// The folder that is handed over when the program asks for one to add photos from.
			h.FolderToAdd = photos;
			h.Answer = AnswerFileDialog;
			// The model's lists and the current photo are static: a start in this process begins with
			// them empty, as the program's does.
			Globals.CurrentPhoto = null;
			Library.photoList.Clear();
			Library.personList.Clear();
			Library.categoryTree.Clear();
		}

		public void Dispose()
		{
			h.Dispose();
		}

		/// <summary>Types the next answer into the program's Save As or Open dialog and clicks its button.</summary>
		bool AnswerFileDialog(Form f)
		{
			// Any other form gets false and is left for the harness to handle.
			if (f.Text != SaveAsTitle && f.Text != OpenTitle)
				return false;
			if (f == answered)
				return true;
			// The program shows the same dialog again at once at times: answered until hidden.
			answered = f;
			// Removing the handler before adding it keeps exactly one subscription when the same
			// form is shown again.
			f.VisibleChanged -= Hidden;
			f.VisibleChanged += Hidden;
			asked.Add(f.Text);
			// The open and save dialogs are different fields of the main form, so the title
			// decides which field's inner controls get the typed name and the button click.
			object dialog = h[f.Text == OpenTitle ? "openFileDialog" : "saveFileDialog1"];
			// An empty queue gives null, which cancels, so a test only needs to enqueue the
			// answers it cares about.
			string file = answers.Count > 0 ? (string)answers.Dequeue() : null;
			if (file != null)
				((ComboBox)ProgramHarness.Field(dialog, "fileNameComboBox")).Text = file;
			((Button)ProgramHarness.Field(dialog, file == null ? "cancelButton" : "openSaveButton")).PerformClick();
			return true;
		}

		void Hidden(object sender, EventArgs e)
		{
			if (!((Form)sender).Visible)
				answered = null;
		}

		/// <summary>
		/// Helpers look controls up by the main form's field name through the harness indexer.
		/// </summary>
		void Click(string menu) { ((MenuItem)h[menu]).PerformClick(); }
		/// <summary>
		/// Calls the auto-save timer's handler directly, so a test decides exactly when each tick
		/// happens.
		/// </summary>
		void Tick() { h.Call("timerAutoSave_Tick", null, EventArgs.Empty); }
		string Doc(string name) { return Path.Combine(h.Documents, name); }
		string Title { get { return h.Main.Text; } }
		int Thumbnails { get { return Globals.CountPMImage(h.Thumbnails); } }
		static PhotoInfo Photo(string path) { return Library.photoList[path]; }
		/// <summary>
		/// A new PhotoInfo reads the caption back from the photo file itself, not from the
		/// library's copy.
		/// </summary>
		static string Caption(string path) { return new PhotoInfo(path).Description; }
		/// <summary>
		/// The trailing space keeps the root "&lt;PhotoLibrary" element out of the count, so an
		/// empty library counts 0.
		/// </summary>
		static int Photos(string library) { return Regex.Matches(File.ReadAllText(library), "<Photo ").Count; }

		/// <summary>How many thumbnails of the photo the cache holds, and when the last was made.</summary>
		static string Cached(string path)
		{
			using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "photomesa-thumbs.mdb")))
			{
				c.Open();
				SqliteCommand cmd = c.CreateCommand();
				// Gives a count and the latest date as one string: "0 " when the cache has no row
				// for the path, and "4 " followed by the date once four thumbnails are made.
				cmd.CommandText = "SELECT COUNT(*) || ' ' || IFNULL(MAX(LastModDate), '') FROM Thumbs WHERE Path = ?";
				cmd.Parameters.Add(new SqliteParameter { Value = path });
				return (string)cmd.ExecuteScalar();
			}
		}

		[Fact]
		public void FirstStartSavesTheDefaultLibraryAddsTheChosenFolderAndSavesBothOnExit()
		{
			// During the first start the default library is already on disk with all 3 photos,
			// while the window-state file is only written on exit.
			h.Run(delegate
			{
				Assert.True(File.Exists(Globals.LibraryName));
				Assert.Equal(3, Library.photoList.Count);
				Assert.Equal(3, Thumbnails);
				Assert.False(File.Exists(Globals.WindowStateFileName));
			});

			// After exit, the library file holds the 3 photos and the window-state file names that
			// library.
			Assert.Equal(3, Photos(Globals.LibraryName));
			Assert.Contains("LibraryName=\"" + Globals.LibraryName + "\"", File.ReadAllText(Globals.WindowStateFileName));
		}

		[Fact]
		public void StartWithALibraryArgumentOpensItWithItsLastSearch()
		{
			// An empty run creates the default library, which is then copied with a changed last
			// search.
			h.Run(null);
			// A copy of the default library whose last search is the sub-folder.
			string trip = Doc("Trip.photomesadb");
			// The [\s\S]* pattern spans line breaks, so the whole LastSearchContents element is
			// replaced by a search on the sub-folder.
			File.WriteAllText(trip, Regex.Replace(File.ReadAllText(Globals.LibraryName), "<LastSearchContents>[\\s\\S]*</LastSearchContents>",
				"<LastSearchContents><SearchFolder Folder0=\"" + Path.GetDirectoryName(paths[2]) + "\" /></LastSearchContents>"));

			h.Run(delegate
			{
				Assert.EndsWith(" - " + trip, Title);
				Assert.Equal(3, Library.photoList.Count);
				// All 3 photos load, but only the 1 photo in the searched sub-folder is shown.
				Assert.Equal(1, Thumbnails);
			}, trip);
		}

		[Fact]
		public void AddImagesFromFoldersIndexesTheFolderAndSubfoldersAndSkipsWhatIsNoImage()
		{
			// An empty folder, a text file and a .jpg that is no image are added around the 3 real
			// photos, and the count must stay at 3.
			Directory.CreateDirectory(Path.Combine(photos, "empty"));
			File.WriteAllText(Path.Combine(photos, "notes.txt"), "no image");
			File.WriteAllText(Path.Combine(photos, "broken.jpg"), "no image either");
			string empty = Doc("Empty.photomesadb");
			// A library file with only its root element, so the start shows no photos until the
			// folder is added.
			File.WriteAllText(empty, "<PhotoLibrary Software=\"NeoPhotoMesa\" Version=\"1.0\" />");

			h.Run(delegate
			{
				Assert.Equal(0, Library.photoList.Count);
				Click("menuOpenFolder");
				Assert.Equal(3, Library.photoList.Count);
				Assert.Equal(3, Thumbnails);
				Assert.EndsWith(" and 3 Photos", ((Control)h["lblCollectionsPanel"]).Text);
				Assert.NotNull(((TreeListViewFolder)h["treeListViewFolder"]).FindTreeListViewItem(Path.GetDirectoryName(paths[2])));
				// The 3 photos fall into a single year entry.
				Assert.Equal(1, ((ListView)h["listViewYear"]).Items.Count);
			}, empty);
		}

		[Fact]
		public void NewLibrarySavesTheCurrentOneStartsEmptyAndAsksForANameOnSave()
		{
			string named = Doc("Named.photomesadb");
			h.Run(delegate
			{
				Photo(paths[0]).Description = "kept";
				Click("mnuNewLibrary");
				Assert.Equal(0, Library.photoList.Count);
				Assert.Equal(0, Thumbnails);
				// The first New Library saves the changed default library without asking and
				// numbers the new one 1.
				Assert.Contains(Globals.NewLibraryName + "1.photomesadb", Title);
				Assert.Contains("kept", File.ReadAllText(Globals.LibraryName));

				// The next New Library, its Save As cancelled: the new library's photos stay in its file.
				Click("menuOpenFolder");
				// With photos in library 1, the next New Library asks for its name; cancelling
				// still leaves the 3 photos in its numbered file, and the title moves to library
				// 2.
				answers.Enqueue(null);
				Click("mnuNewLibrary");
				Assert.Equal(3, Photos(Globals.NewLibraryName + "1.photomesadb"));
				Assert.Contains(Globals.NewLibraryName + "2.photomesadb", Title);

				answers.Enqueue(named);
				Click("mnuSaveLibrary");
				Assert.Contains(named, Title);
			});

			// The exit saved the named library without asking again.
			Assert.Equal(new object[] { SaveAsTitle, SaveAsTitle }, asked.ToArray());
			Assert.Contains("LibraryName=\"" + named + "\"", File.ReadAllText(Globals.WindowStateFileName));
		}

		[Fact]
		public void OpenLibraryBringsBackWhatWasSaved()
		{
			string trip = Doc("Trip.photomesadb");
			h.Run(delegate
			{
				// A person, a category with a position, a caption, a mark and a search are set
				// before saving, so the reopen can check that each one survives the file.
				Library.personList.AddPerson("Ann", "Lee");
				PhotoInfo photo = Photo(paths[0]);
				photo.AddPerson(Library.personList["Ann Lee"], new PointF(0.25f, 0.5f));
				photo.AddCategory(Library.categoryTree.AddCategory("Places", "Beach", false), new PointF(0.5f, 0.75f));
				photo.Description = "At the sea";
				Photo(paths[1]).PhotoMark = 1;
				((TextBox)h["txtSearch"]).Text = "sea";
				((Button)h["btnSearch"]).PerformClick();
				answers.Enqueue(trip);
				// The Save As names the library, so the New Library that follows saves it without
				// asking.
				Click("mnuSaveLibraryAs");

				Click("mnuNewLibrary");
				Assert.Equal(0, Library.personList.Count);
				// Open: the file, then the new library's Save As, which the user cancels.
				answers.Enqueue(trip);
				answers.Enqueue(null);
				Click("mnuOpenLibrary");

				Assert.EndsWith(" - " + trip, Title);
				Assert.Equal(3, Library.photoList.Count);
				photo = Photo(paths[0]);
				Assert.Equal("At the sea", photo.Description);
				PersonLabelInfoWrapper person = (PersonLabelInfoWrapper)Assert.Single(photo.GetPeople);
				Assert.Equal("Ann", person.PLI.FirstName);
				// Positions compare exactly, so they must come back unchanged through the file.
				Assert.Equal(new PointF(0.25f, 0.5f), person.Pos);
				CategoryLabelInfoWrapper category = (CategoryLabelInfoWrapper)Assert.Single(photo.GetCategories);
				Assert.Equal("Beach", category.CLI.Value);
				Assert.Equal(new PointF(0.5f, 0.75f), category.Pos);
				Assert.Equal(1, Photo(paths[1]).PhotoMark);
				Assert.Equal("sea", ((TextBox)h["txtSearch"]).Text.Trim());
				// The restored search "sea" matches only the photo captioned "At the sea".
				Assert.Equal(1, Thumbnails);

				// The opened library has its file: Save writes it without asking.
				Click("mnuSaveLibrary");
			});

			// One Save As for the named copy, the Open, then the Save As of the new library that
			// Open replaced; the last Save added none.
			Assert.Equal(new object[] { SaveAsTitle, OpenTitle, SaveAsTitle }, asked.ToArray());
		}

		[Fact]
		public void SaveAndSaveAsWriteTheLibraryAndItsBackupAndShowThePath()
		{
			string copy = Doc("Copy.photomesadb");
			h.Run(delegate
			{
				Click("mnuSaveLibrary");
				// A " *" at the end of the title marks unsaved changes; a caption change sets it
				// and Save clears it.
				Assert.False(Title.EndsWith(" *"));
				Photo(paths[0]).Description = "saved caption";
				Assert.EndsWith(Globals.LibraryName + " *", Title);
				Click("mnuSaveLibrary");
				Assert.EndsWith(Globals.LibraryName, Title);
				Assert.Contains("saved caption", File.ReadAllText(Globals.LibraryName));

				answers.Enqueue(copy);
				Click("mnuSaveLibraryAs");
				Assert.Contains(" - " + copy, Title);
				Assert.Contains("saved caption", File.ReadAllText(copy));
				// Save As also writes a "<name> Backup" file next to the new library.
				Assert.True(File.Exists(Doc("Copy Backup.photomesadb")));
			});
		}

		[Fact]
		public void AutoSaveWritesChangedPhotosRetriesFailuresAndSavesTheLibraryEveryFifthTick()
		{
			h.Run(delegate
			{
				((System.Windows.Forms.Timer)h["timerAutoSave"]).Enabled = false;
				ProgramHarness.Pump(500);
				// With the timer off and pending ticks pumped away, savecount is set to 0 so the
				// library-save count starts from a known value.
				typeof(FrmPhotoMesa).GetField("savecount", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(h.Main, 0);
				Photo(paths[0]).Description = "first";
				Photo(paths[1]).Description = "second";
				// Moving the second photo away makes writing its caption fail on the first tick.
				File.Move(paths[1], paths[1] + ".away");

				Tick();
				Assert.Equal("first", Caption(paths[0]));
				File.Move(paths[1] + ".away", paths[1]);
				// After the move back, the file still has no caption, so the next tick must retry
				// the write.
				Assert.Equal("", Caption(paths[1]));
				Tick();
				Assert.Equal("second", Caption(paths[1]));

				// Two ticks have not saved the library; the fifth tick does.
				Assert.DoesNotContain("second", File.ReadAllText(Globals.LibraryName));
				Tick();
				Tick();
				Tick();
				Assert.Contains("second", File.ReadAllText(Globals.LibraryName));
			});
		}

		[Fact]
		public void ExitWritesMetadataAsksOnceForANewLibrarysNameAndStopsTheThumbnailThread()
		{
			Thread thumbs = null;
			h.Run(delegate
			{
				((System.Windows.Forms.Timer)h["timerAutoSave"]).Enabled = false;
				Click("mnuNewLibrary");
				Click("menuOpenFolder");
				Photo(paths[0]).Description = "on exit";
				// The thumbnail manager's worker thread is taken before exit, so the test can
				// check afterwards that it ended.
				thumbs = (Thread)ProgramHarness.Field(ProgramHarness.Field(ProgramHarness.Field(h.Thumbnails, "thumbnailManager"), "thumbThread"), "thread");
				// The unnamed library's Save As on exit is cancelled, yet the caption is still
				// written into the JPEG.
				answers.Enqueue(null);
				Click("mnuExit");
			});

			Assert.Equal("on exit", Caption(paths[0]));
			Assert.Equal(new object[] { SaveAsTitle }, asked.ToArray());
			Assert.Contains("LibraryName=\"" + Globals.NewLibraryName + "1.photomesadb\"", File.ReadAllText(Globals.WindowStateFileName));
			// The thread must end within 5 seconds of the exit.
			Assert.True(thumbs.Join(5000));
		}

		[Fact]
		public void RestartRestoresTheWindowStateAndTheLastSearch()
		{
			h.Run(delegate
			{
				h.Main.Location = new Point(40, 30);
				h.Main.Size = new Size(1000, 700);
				// Each change, such as window bounds, photo panel off, the second grouping, a
				// column width and a search, must come back on the next start.
				Click("mnuPhotoPanel");
				((MenuItem)h["menuItemGroupThumbnailsBy"]).MenuItems[1].PerformClick();
				((TreeListViewFolder)h["treeListViewFolder"]).Columns[0].Width = 123;
				((TextBox)h["txtSearch"]).Text = "photo1";
				((Button)h["btnSearch"]).PerformClick();
			});

			h.Run(delegate
			{
				Assert.Equal(new Point(40, 30), h.Main.Location);
				Assert.Equal(new Size(1000, 700), h.Main.Size);
				Assert.False(((MenuItem)h["mnuPhotoPanel"]).Checked);
				Assert.True(((MenuItem)h["menuItemGroupThumbnailsBy"]).MenuItems[1].Checked);
				Assert.Equal(123, ((TreeListViewFolder)h["treeListViewFolder"]).Columns[0].Width);
				Assert.Equal("photo1", ((TextBox)h["txtSearch"]).Text.Trim());
				Assert.Equal(3, Library.photoList.Count);
			});

			// A window state the window cannot take (a thumbnail size outside the slider): the
			// failure is shown.
			File.WriteAllText(Globals.WindowStateFileName, Regex.Replace(File.ReadAllText(Globals.WindowStateFileName), "ThumbnailSize=\"\\d+\"", "ThumbnailSize=\"5000\""));
			h.Run(null);
			Assert.Contains("5000", (string)Assert.Single(h.Messages));
		}

		[Fact]
		public void ThumbnailsComeFromTheCacheOnTheNextStartAndADeletedPhotoLeavesIt()
		{
			h.Run(delegate
			{
				// Waits up to 100 pumps of 100 ms until both photos have four cached thumbnails.
				for (int i = 0; i < 100 && (!Cached(paths[0]).StartsWith("4 ") || !Cached(paths[1]).StartsWith("4 ")); i++)
					ProgramHarness.Pump(100);
			});
			// The count and date of the first photo's cache entry, which the second start must
			// leave as they are.
			string made = Cached(paths[0]);
			Assert.StartsWith("4 ", Cached(paths[1]));
			File.Delete(paths[1]);
			Thread.Sleep(1000);

			h.Run(delegate
			{
				Assert.Equal(2, Library.photoList.Count);
				Assert.Null(Photo(paths[1]));
				Assert.Equal(2, Thumbnails);
				// Gives the program time to drop the deleted photo's cache rows before exit.
				ProgramHarness.Pump(1000);
			});
			// The deleted photo has no rows left, and the kept photo's entry still has the same
			// count and latest date as before the restart.
			Assert.Equal("0 ", Cached(paths[1]));
			Assert.Equal(made, Cached(paths[0]));
		}

		[Fact]
		public void WebExportWritesThePagesAndTheImagesTheyShowAndReportsAFailure()
		{
			string web = Globals.WebExportDirectory;
			// WebExportDirectory is static, so it is restored in the finally block for the tests
			// that follow.
			Globals.WebExportDirectory = Doc("web");
			try
			{
				h.Run(delegate
				{
					WebExport.Export(h.Thumbnails);
					Assert.Contains("src=\"thumbnails/target2.jpg\"", File.ReadAllText(Doc("web/index.html")));
					Assert.Contains("src=\"images/target2.jpg\"", File.ReadAllText(Doc("web/target2.html")));
					for (int i = 0; i < 3; i++)
					{
						using (Image thumb = Image.FromFile(Doc("web/thumbnails/target" + i + ".jpg")))
							Assert.Equal(100, thumb.Width);
						using (Image full = Image.FromFile(Doc("web/images/target" + i + ".jpg")))
							Assert.True(full.Width >= 160, full.Width.ToString());
					}
					// A folder the export cannot make: the user is told.
					int messages = h.Messages.Count;
					// A path of an existing photo file can't be made into a folder, so the export
					// fails and adds exactly one message.
					Globals.WebExportDirectory = paths[0];
					WebExport.Export(h.Thumbnails);
					Assert.Equal(messages + 1, h.Messages.Count);
				});
			}
			finally
			{
				Globals.WebExportDirectory = web;
			}
		}
	}
}
