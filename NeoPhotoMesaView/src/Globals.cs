/*
 * Shared static state and helpers for the view layer. It holds the application's open windows,
 * default library and export paths under the user's My Documents folder, layout sizes, colours,
 * thumbnail option bit flags and user options. The utility methods read EXIF data, walk folder
 * trees, build library file names, map sort indexes to short labels and write metadata back to
 * photo files. Several helpers work through static fields rather than return values, such as
 * Thumbnail during EXIF parsing and ProgressWindow while saving metadata, so those fields only
 * hold meaningful values during those calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NeoPhotoMesaModel;
using Atalasoft.Imaging;
using Atalasoft.Imaging.Metadata;
using Fenrofen.PhotoMesaControl;
using NeoPhotoMesaView;
using Microsoft.Win32;
using System.IO;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// Summary description for Globals.
	/// </summary>
	public class Globals
	{
		//**********************
		//* Current Photo Objs *
		//**********************
		public static string SoftwareName = "PhotoMesa";
		public static string SoftwareVersion = "3.1.2";
		public static string CompanyName = "Example Imaging";
		/// <summary>
		/// Used as the owner window of the print dialog in PrintPhotos.
		/// </summary>
		public static FrmPhotoMesa MainWindow = null;
		public static FrmSplash SplashWindow = null;
		/// <summary>
		/// Created, shown, closed and reset to null inside SaveMetadataToPhotos; it stays null
		/// outside that call.
		/// </summary>
		public static FrmProgress ProgressWindow = null;
		public static Image CurrentPhotoImage;

		public static PhotoInfo CurrentPhoto;
		public static PhotoInfo HiresPhoto;
		/// <summary>
		/// Written by ExifGetThumbnail while GetEXIFThumb parses a file; GetEXIFThumb returns
		/// whatever was stored here.
		/// </summary>
		public static Image Thumbnail = null;
		public static Globals.EditLabelTypes EditLabelType;

		/// <summary>
		/// These paths are built once, when Globals is first used, from the My Documents folder at
		/// that moment.
		/// </summary>
		public static string TempLibraryName = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\PhotoMesaLibraryBackup.photomesadb";
		public static string LibraryName = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\PhotoMesaLibrary.photomesadb";
		public static string NewLibraryName = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\NewPhotoMesaLibrary";
		public static string WebExportDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\PhotoMesa Web Exports";
		public static string WindowStateFileName = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\PhotoMesa.state";
		public static string SerialNumber = "Trial Version";
		public static bool DirectX3D = false;

		/// <summary>
		/// Stays null until HotkeyCursor is first read, then holds the one cursor shared by every
		/// caller.
		/// </summary>
		private static Cursor hotkeyCursor = null;
		/// <summary>
		/// The cursor of hotkey tagging, shared by the thumbnails and the photo panel. It is loaded
		/// once from an embedded resource, so the resource name must match the project's default
		/// namespace and folder path.
		/// </summary>
		public static Cursor HotkeyCursor
		{
			get
			{
				if (hotkeyCursor == null)
				{
					// The resource stream is disposed once the cursor has been built from it.
					using (Stream cursorStream = typeof(Globals).Assembly.GetManifestResourceStream("NeoPhotoMesaView.Resources.hotkeyannotation.cur"))
						hotkeyCursor = new Cursor(cursorStream);
				}
				return hotkeyCursor;
			}
		}
		

		/// <summary>
		/// Drops the last ".photomesadb" and anything after it, then appends " Backup.photomesadb":
		/// "Photos.photomesadb" becomes "Photos Backup.photomesadb", and "Photos" with no extension
		/// becomes "Photos Backup.photomesadb".
		/// </summary>
		public static string GetTempLibraryName(string filename)
		{
			int i = filename.LastIndexOf(".photomesadb");
			string tempfilename;
			if (i > -1)
				tempfilename = filename.Substring(0, i) + " Backup.photomesadb";
			else
				tempfilename = filename + " Backup.photomesadb";
			return tempfilename;
		}

		//**********
		//* Sizes  *
		//**********
		public static int ThumbSize = 100;
		public static int CollectionThumbSize = 100;
		public static int CollectionTitleSize = 15;
		public static int PhotoThumbSize = 100;
		public static int BorderSize = 5;
		public static int TitleSize = 20;
		public static int ScrollSize = 18;
		public static int ListBoxItemHeight = 100;
		public static int ListBoxSmallItemHeight = 32;
        
		//********
		// Modes *
		//********
		public static int WindowForm = 1;
		
		//********************
		// 3D View Parameter *
		//********************
		public static float LVSpaceBetweenImages = 0.05f;
		public static float LVMagnification = 1.5f;
		public static float CVSpaceBetweenImages = 0.05f;

		//*************
		// Color  Obj *
		//*************
		public static Color PersonBulletColor1 = Color.LightGreen;
		public static Color PersonBulletColor2 = Color.DarkGreen;
		public static Color CategoryAnnotationBarColor = Color.Orange ;
		public static Color PersonAnnotationLabelColor = Color.FromArgb(255, 255, 255);
		public static Color CollectionsPanelBackColor = Color.FromArgb(255, 255, 220);
		public static Color ThumbnailsPanelBackColor = Color.FromArgb(255, 255, 220);

		//**************
		//*  Other Stuff
		//**************
		public static bool SaveEXIFToPhoto = true;
		public static bool SelectFolderWithSubFolders = false;
		public static int AutoSaveInterval = 30000;
		public static int SlideShowInterval = 2000;
		public static string SelectedFolder = "";
		public static bool ShowRemainingItems = true;
		/// <summary>
		/// These dialogs are built when the Globals type is first initialised and are reused as
		/// single shared instances.
		/// </summary>
		public static FrmPhoto dlgPhotoWindow = new FrmPhoto();
		public static FrmProperty dlgProperty = new FrmProperty();
		public static FrmAbout dlgAbout = new FrmAbout();
		public static FrmDeletePhotos dlgDeletePhotos = new FrmDeletePhotos();
		public static int PreviousVsplitterPos = 0;
		public static int PreviousHsplitterPos = 0;
		public static int PreviousLVInfoSize = 0;
		public static int PreviousCVInfoSize = 0;
		public static int PreviousPVInfoSize = 0;
		
		//*********************
		//* Enum possiblities *
		//*********************
		public enum SelectedFolderOptions {WithSubFolders=0, WithoutSubFolders=1};
		public enum PhotoMark {Normal=0, Favorite=1, Hidden=2};
		public enum AnnotationPanelPositions {WithPhoto=0, WithThumbnails=1, WithCollections=2};
		public enum RemoveLabelTypes {SelectedPeople=0, SelectedCategory=1, SelectedLabels=2, People=3, Category=4, All=5};
		public enum SpecialAnnotation {PeoplePainter=0, Hotkey=1};
		public enum EditLabelTypes {NewCategory=0, NewNode=1, EditNode=2};
		public enum WINDOW_MODE {Setup=1, Browsing=2, Preview=3};
        

		//*********************
		//* Thumbnail Options *
		//*********************
		public static uint ThumbnailBullet = 1;
		public static uint ThumbnailCaption = 2;
		public static uint ThumbnailDropShadowStyle = 4;
		public static uint ThumbnailFrame = 8;
		public static uint ThumbnailGroupSpacing = 0x00000010;
		public static uint ThumbnailImageSpacing = 0x00000020;
		public static uint ThumbnailLabel = 0x00000040;
		public static uint ThumbnailNumberOfLabel = 0x00000080;
		public static uint ThumbnailPreView = 0x00000100;
		public static uint ThumbnailPreviewText = 0x00000200;
		public static uint ThumbnailTitle = 0x00000400;
		public static uint ThumbnailGroupFullPath = 0x00000800;
		public static uint ThumbnailTitleStyle = 0x00001000;
		public static uint ChangeExclusions = 0x00002000;
		public static uint ShowTips = 0x00004000;
		public static uint ShowRepresentativeThreshold = 0x0008000;
		/// <summary>
		/// Evaluates to 0x1DFF. It leaves out ThumbnailPreviewText, ChangeExclusions, ShowTips and
		/// ShowRepresentativeThreshold.
		/// </summary>
		public static uint ThumbnailAll = ThumbnailBullet | ThumbnailCaption | ThumbnailDropShadowStyle |
			ThumbnailFrame | ThumbnailGroupSpacing | ThumbnailImageSpacing |ThumbnailLabel | ThumbnailNumberOfLabel |
 			ThumbnailPreView | ThumbnailTitle | ThumbnailGroupFullPath | ThumbnailTitleStyle;

		//********************
		//* Message for mdac *
		//********************
		public static string MDAC_VERSION_MSG = "Your computer doesn't have a new enough version of MDAC (the freely available Microsoft Data Access Components).  \r\nPlease download it from Microsoft.  A web browser will now be launched with the download page opened.  \r\nOr, you can find it at http://msdn.microsoft.com/data";


		//****************
		//* Util Methods *
		//****************
		public static RotateFlipType GetRotateFlipType(PMOrientation orient)
		{
			// Only the three rotations are mapped; any other orientation value gives no rotation
			// and no flip.
			switch (orient)
			{
				case PMOrientation.ROTATE90:
					return RotateFlipType.Rotate90FlipNone;
				case PMOrientation.ROTATE180:
					return RotateFlipType.Rotate180FlipNone;
				case PMOrientation.ROTATE270:
					return RotateFlipType.Rotate270FlipNone;
				default:
					return RotateFlipType.RotateNoneFlipNone;
			}
		}

		public static Image GetEXIFThumb(string path)
		{
			// Cleared first so that a thumbnail from an earlier call is never returned.
			Thumbnail = null;
			ExifParser exif = new ExifParser();
			exif.ThumbnailCallback = new ImageFileIOEventHandler(ExifGetThumbnail);
			// If parsing raises no thumbnail callback, Thumbnail stays null and null is returned.
			exif.ParseFromImage(path, 0);
			return Thumbnail;
		}

		public static void ExifGetThumbnail(Object sender, ImageStreamEventArgs e)
		{
			Thumbnail = new Bitmap(e.Stream);
		}

		public static int CountPMImage(PMControl pmControl)
		{
			// A null control counts as zero images; otherwise the counts of all groups are summed.
			int cnt = 0;
			if (pmControl != null)
			{
				foreach (PMGroup group in pmControl)
				{
					cnt += group.Count;
				}
			}
			return cnt;
		}


		public static void PrintPhotos(string[] photos)
		{
			// The print dialog is shown modally, owned by MainWindow.
			NeoPhotoMesaPrint.FrmPrint frmPrint = new NeoPhotoMesaPrint.FrmPrint();
			frmPrint.InitializePrint(photos);
			frmPrint.ShowDialog(MainWindow);
		}

		public static string GetEXIF(string filename)
		{
			string exifInfo = "";
			ExifParser exifparser = new ExifParser();
			ExifCollection exifs = exifparser.ParseFromImage(filename);
			foreach (ExifTag tag in exifs)
			{
				// Each tag is prefixed by a line break, so a non-empty result starts with "\r\n";
				// a file with no tags gives "".
				exifInfo += "\r\n" + tag.Description + ": " + tag.Data.ToString();
			}
			exifparser = null;
			return exifInfo;
		}

		public static Boolean CheckMDACVersion()
		{
			bool installed = false;
			try
			{
				RegistryKey regKey = Registry.LocalMachine;
				regKey = regKey.OpenSubKey("SOFTWARE\\Microsoft\\DataAccess");
				string version = (string)regKey.GetValue("FullInstallVer");
				regKey.Close();
				// Keeps the text up to the second dot: "2.81.1117.0" gives "2.81", which is 2.81
				// and passes the 2.6 check. A version with fewer than two dots leaves installed
				// false.
				int dotpos = version.IndexOf('.', version.IndexOf('.', 0) + 1);
				if (dotpos > -1)
				{
					float fv = Convert.ToSingle(version.Substring(0, dotpos));
					if (fv >= (float)2.6)
						installed = true;
				}
			}
			catch (Exception)
			{
				// Any exception, including a missing registry key or value, is treated as not
				// installed.
				installed = false;
			}
			return installed;
		}

		/// <summary>
		/// With all set, every photo that has metadata is written; otherwise only photos whose info
		/// changed. A null list does nothing, and an empty list opens and closes the progress
		/// window without reaching the division.
		/// </summary>
		public static void SaveMetadataToPhotos(System.Collections.ICollection photolist, bool all)
		{
			int cnt = 0;
			if (photolist != null)
			{
				int total = photolist.Count;
				string msg = "Save metadata to photo files : ";
				ProgressWindow = new FrmProgress();
				ProgressWindow.Show();
				foreach (PhotoInfo photo in photolist)
				{
					cnt += 1;
					if (all)
					{
						if (photo.HasMetadata())
							photo.SetPhotoMetaData();
					}
					else
					{
						if (photo.PhotoInfoChanged)
							photo.SetPhotoMetaData();
					}
					// Integer percentage of photos handled so far: photo 3 of 8 gives 300 / 8 =
					// 37.
					ProgressWindow.SetProgress(cnt * 100 / total, msg + cnt.ToString() + "/" + total.ToString());
				}
				// The window is closed, disposed and the shared field cleared, so later code sees
				// ProgressWindow as null again.
				ProgressWindow.Close();
				ProgressWindow.Dispose();
				ProgressWindow = null;
			}
		}

		/// <summary>
		/// Returns the root followed by every folder beneath it in depth-first pre-order; a path
		/// that does not exist gives an empty list.
		/// </summary>
		public static System.Collections.ArrayList GetFolderList(string Path)
		{
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			if (System.IO.Directory.Exists(Path))
			{
				al.Add(Path);
				foreach (string subfolder in System.IO.Directory.GetDirectories(Path))
				{
					GetSubfolders(subfolder, al);
				}
			}
			return al;
		}

		/// <summary>
		/// Adds the path, then recurses into each child. A null result still walks the whole tree
		/// but collects nothing.
		/// </summary>
		public static void GetSubfolders(string path, System.Collections.ArrayList result)
		{
			if (Directory.Exists(path))
			{
				if (result != null)
					result.Add(path);
				foreach(string subfolder in System.IO.Directory.GetDirectories(path))
				{
					GetSubfolders(subfolder, result);
				}
			}
		}

		/// <summary>
		/// Indexes 0 to 7 map to short labels; any other index returns an empty string.
		/// </summary>
		public static string GetSortGroupByName(int Index)
		{
			string name = "";
			switch (Index)
			{
				case 0 :
					name = "SD +";
					break;
				case 1 :
					name = "SD -";
					break;
				case 2 :
					name = "ED +";
					break;
				case 3 :
					name = "ED -";
					break;
				case 4 :
					name = "Title +";
					break;
				case 5 :
					name = "Title -";
					break;
				case 6 :
					name = "NOP +";
					break;
				case 7 :
					name = "NOP -";
					break;
			}
			return name;
		}
		/// <summary>
		/// Same scheme for indexes 0 to 9; out-of-range indexes give an empty string.
		/// </summary>
		public static string GetSortByName(int Index)
		{
			string name = "";
			switch (Index)
			{
				case 0 :
					name = "Date +";
					break;
				case 1 :
					name = "Date -";
					break;
				case 2 :
					name = "Name +";
					break;
				case 3 :
					name = "Name -";
					break;
				case 4 :
					name = "NOP +";
					break;
				case 5 :
					name = "NOP -";
					break;
				case 6 :
					name = "NOC +";
					break;
				case 7 :
					name = "NOC -";
					break;
				case 8 :
					name = "AR +";
					break;
				case 9 :
					name = "AR -";
					break;
			}
			return name;
		}

		/// <summary>
		/// Prefers LibraryName if no such file exists; otherwise tries NewLibraryName1.photomesadb
		/// through NewLibraryName99.photomesadb and returns the first free one, or "" when all 99
		/// exist.
		/// </summary>
		public static string GetNewLibraryName()
		{
			if (!File.Exists(LibraryName))
				return LibraryName;
			for (int i=1; i<100; i++)
			{
				if (!File.Exists(NewLibraryName + i.ToString() + ".photomesadb"))
					return NewLibraryName + i.ToString() + ".photomesadb";
			}
			return "";
		}

	}
}
