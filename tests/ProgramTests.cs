using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Fenrofen.PhotoMesaControl;
using NeoPhotoMesaModel;
using NeoPhotoMesaView;
using Xunit;

namespace NeoPhotoMesa.Tests
{
	/// <summary>
	/// The program's start (J1) as its Main runs it: splash, main window, Load.
	/// </summary>
	public class ProgramTests : IDisposable
	{
		const string ProblemMessage = "There is a problem in creating PhotoMesa library";
		readonly string documents = Path.Combine(Path.GetTempPath(), "pm-program-" + Guid.NewGuid().ToString("N"));
		readonly string photos;

		public ProgramTests()
		{
			photos = Path.Combine(documents, "photos");
			Directory.CreateDirectory(photos);
			for (int i = 0; i < 3; i++)
			{
				using (Bitmap b = new Bitmap(160 + 40 * i, 120))
				{
					using (Graphics g = Graphics.FromImage(b))
						g.Clear(Color.FromArgb(60 * i, 100, 200));
					b.Save(Path.Combine(photos, "photo" + i + ".jpg"), ImageFormat.Jpeg);
				}
			}
			// Globals puts the default library and the window state file in the documents folder
			// (MyDocuments, which Mono takes from $HOME when the process starts); here they go to a
			// temporary one, named the same way.
			Globals.LibraryName = documents + "\\PhotoMesaLibrary.photomesadb";
			Globals.TempLibraryName = documents + "\\PhotoMesaLibraryBackup.photomesadb";
			Globals.WindowStateFileName = documents + "\\PhotoMesa.state";
		}

		public void Dispose()
		{
			try { Directory.Delete(documents, true); } catch (IOException) { }
		}

		class Run
		{
			public ArrayList Messages = new ArrayList();
			public int Thumbnails = -1;
			public bool PanelsShown;
		}

		static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		/// <summary>
		/// Takes every handler of target off the events of source.
		/// </summary>
		static void Unsubscribe(object source, object target)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Control); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					Delegate d = f.GetValue(source) as Delegate;
					if (d == null)
						continue;
					foreach (Delegate h in d.GetInvocationList())
						if (h.Target == target)
							d = Delegate.Remove(d, h);
					f.SetValue(source, d);
				}
			}
		}

		/// <summary>
		/// Runs FrmPhotoMesa.Main. A timer answers the dialogs the start opens (message boxes are
		/// recorded and closed, the first start's folder browser gets the photos folder) and, once
		/// the main window has been up for a while, records what it shows and closes it.
		/// </summary>
		Run Start(params string[] args)
		{
			Run run = new Run();
			int ticks = 0, shown = 0;
			Timer timer = new Timer();
			timer.Interval = 250;
			timer.Tick += delegate
			{
				ticks++;
				foreach (Form f in new ArrayList(Application.OpenForms))
				{
					if (f.GetType().Name == "MessageBoxForm")
					{
						run.Messages.Add(Field(f, "msgbox_text"));
						f.Close();
					}
					else if (f.Text == "Browse For Folder")
					{
						((FolderBrowserDialog)Field(Globals.MainWindow, "folderBrowserDialog1")).SelectedPath = photos;
						foreach (Control c in f.Controls)
							if (c.Text == "OK")
								((Button)c).PerformClick();
					}
				}
				FrmPhotoMesa main = Globals.MainWindow;
				if (main != null && main.Visible && Globals.SplashWindow == null && ++shown > 8 || ticks > 400)
				{
					timer.Stop();
					if (main != null && !main.IsDisposed)
					{
						PMControl pm = (PMControl)Field(main, "pmControlThumbnails");
						run.Thumbnails = Globals.CountPMImage(pm);
						run.PanelsShown = pm.Visible && ((Control)Field(main, "panelCollectionsContainer")).Width > 0
							&& ((Control)Field(main, "panelPhotoContainer")).Height > 0;
						// The model's lists and category tree are static and shared by every main
						// window (the program makes one per process): the closed window and its
						// library are taken off them, and the tree out of the window before it is
						// disposed, so the next start in this test process begins clean.
						main.FormClosed += delegate
						{
							object library = Field(main, "library");
							foreach (object list in new object[] { Library.photoList, Library.personList, Library.categoryTree })
							{
								Unsubscribe(list, main);
								Unsubscribe(list, library);
							}
							Library.categoryTree.Parent.Controls.Remove(Library.categoryTree);
						};
						main.Close();
					}
				}
			};
			timer.Start();
			typeof(FrmPhotoMesa).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
			timer.Dispose();
			return run;
		}

		[Fact]
		public void FirstStartCreatesTheDefaultLibraryInDocumentsAndShowsTheChosenFolder()
		{
			Run run = Start();

			Assert.DoesNotContain(run.Messages.ToArray(), m => ((string)m).Contains(ProblemMessage));
			Assert.True(File.Exists(Path.Combine(documents, "PhotoMesaLibrary.photomesadb")));
			Assert.True(run.PanelsShown);
			Assert.Equal(3, run.Thumbnails);
		}

		[Fact]
		public void StartWithALibraryFileShowsItsPhotos()
		{
			string file = Path.Combine(documents, "Trip.photomesadb");
			Library library = new Library(file);
			library.AddPhotosInFolder(photos);
			// The start shows the library's last search: here its folder.
			library.lastSearchContent.SearchFolder = new ArrayList(new string[] { photos });
			library.SaveLibrary(file);

			Run run = Start(file);

			Assert.DoesNotContain(run.Messages.ToArray(), m => ((string)m).Contains(ProblemMessage));
			Assert.Equal(3, run.Thumbnails);
			Assert.False(File.Exists(Path.Combine(documents, "PhotoMesaLibrary.photomesadb")));
		}

		[Fact]
		public void ThumbnailOrientationComesFromTheIndexedPhotoAndNeverThrows()
		{
			string path = Path.Combine(photos, "photo0.jpg");
			PhotoInfo photo = new PhotoInfo(path);
			photo.Orientation = (int)PMOrientation.ROTATE90;
			Library.photoList.AddPhoto(photo);
			EXIFUtil util = new EXIFUtil();
			try
			{
				Assert.Equal(PMOrientation.ROTATE90, util.GetOrientation(path));
				Assert.Equal(PMOrientation.UNDEFINED, util.GetOrientation(Path.Combine(photos, "photo1.jpg")));
				Assert.Equal(PMOrientation.UNDEFINED, util.GetOrientation(Path.Combine(photos, "missing.jpg")));
				Assert.Null(util.GetEXIFThumb(Path.Combine(photos, "missing.jpg")));
			}
			finally
			{
				Library.photoList.Clear();
			}
		}

		[Fact]
		public void ExplorerTreeChecksFoldersInCodeWithoutRaisingAfterCheck()
		{
			ExplorerTreeFolder tree = new ExplorerTreeFolder();
			int raised = 0;
			tree.AfterCheck += delegate { raised++; };

			tree.CheckFolder(photos);
			TreeNode node = (TreeNode)Assert.Single(tree.CheckedNodes);
			Assert.Equal(photos, ((TreeNodeData)node.Tag).GetPath());
			tree.UncheckFolder(node);
			Assert.Empty(tree.CheckedNodes);
			Assert.Equal(0, raised);

			node.Checked = true;
			Assert.Equal(1, raised);
		}
	}
}
