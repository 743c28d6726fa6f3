using System;
using System.Collections;
using System.Drawing;
using System.IO;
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
		readonly ProgramHarness program = new ProgramHarness();
		readonly string documents, photos;

		public ProgramTests()
		{
			documents = program.Documents;
			photos = Path.Combine(documents, "photos");
			ProgramHarness.WritePhotos(photos, 3);
			program.FolderToAdd = photos;
		}

		public void Dispose()
		{
			program.Dispose();
		}

		class Run
		{
			public ArrayList Messages;
			public int Thumbnails = -1;
			public bool PanelsShown;
		}

		/// <summary>Runs FrmPhotoMesa.Main and records what the main window shows once it is up.</summary>
		Run Start(params string[] args)
		{
			Run run = new Run();
			run.Messages = program.Messages;
			program.Run(delegate
			{
				PMControl pm = program.Thumbnails;
				run.Thumbnails = Globals.CountPMImage(pm);
				run.PanelsShown = pm.Visible && ((Control)program["panelCollectionsContainer"]).Width > 0
					&& ((Control)program["panelPhotoContainer"]).Height > 0;
			}, args);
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
