/*
 * Starts the program and then saves and restores the main window's state. Main fills the shared
 * Globals slots with the splash and main forms and runs the message loop. The Load handler reads
 * saved window state and chooses a library file, creating one if needed. It opens a temp working
 * copy of that file, hooks library events and applies the saved layout, lists and last search,
 * reporting progress to the splash. On closing, the library is saved and the current layout is
 * copied back into the same window-state object, so UpdateWindowState mirrors ChangeWindowState
 * setting by setting. ChangeWindowForm switches among panel presets, and the Resize handler keeps
 * panels inside the client area.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Diagnostics;

using SharpLibrary.WinControls;

using NeoPhotoMesaModel;


namespace NeoPhotoMesaView
{
	public partial class FrmPhotoMesa : System.Windows.Forms.Form
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread for COM-based features
		/// such as drag and drop and the clipboard.
		/// </summary>
		[STAThread]  
		private static void Main(string[] args)
		{
			// Visual styles take effect only for controls created after this call, so it comes
			// before the splash and main forms are built.
			Application.EnableVisualStyles(); 
			// Load Splash Window
			Globals.SplashWindow = new FrmSplash();
			// Pending messages are pumped once before the main form's constructor runs, giving the
			// splash a chance to paint first.
			Application.DoEvents();
			// Load Main Window
			Globals.MainWindow = new FrmPhotoMesa();
			// Only the first argument is used, as the library path. An empty name tells Load to
			// fall back to the previously used library, and then to the default one.
			if( args.Length > 0 ) 
				Globals.MainWindow.LibraryName = args[0];
			else
                Globals.MainWindow.LibraryName = "";

            // Run shows the main form and raises its Load event, where the rest of startup
            // happens. It returns only when the main form closes.
            Application.Run(Globals.MainWindow);
		}
		/// <summary>
		/// The order matters here: panels and tree lists are set up before any saved state is
		/// applied, and the library must be open before the annotation panel, the event hookups and
		/// ChangeWindowState, all of which read it. Any exception ends up in the catch block below.
		/// </summary>
		private void FrmPhotoMesa_Load(object sender, System.EventArgs e)
		{
			// Set only when a library file had to be written from scratch; it makes the folder
			// browser open once startup is finished.
			bool newLibraryCreated = false;

			try
			{
				//Initialize TreeListViewForCategory and TreeListViewForTreeView
				InitializeTreeListView();

				//Initialize Panels ( this ) and PhotoPanel(photopanel) 
				InitializePanels();

				//Load WindowState
				#region Loading WindowState

				Globals.SplashWindow.SetProgress(10, "Loading Window States...");
				// This object is kept in a field: ChangeWindowState reads it now, and
				// UpdateWindowState and the Closing handler write it back at exit.
				windowstate = new NeoPhotoMesaState();
				windowstate.LoadWindowState();
				
				#endregion

				//Load Library File
				#region LOAD LIBRARY FILE

				Globals.SplashWindow.SetProgress(20, "Loading NeoPhotoMesa Library File...");

				//Check MDAC
				if (!Globals.CheckMDACVersion())
				{
					MessageBox.Show(Globals.MDAC_VERSION_MSG);
					Process proc = new Process();
					// Process.Start with UseShellExecute, the .NET Framework default, hands this
					// address to the shell, which opens it in the default browser.
					proc.StartInfo.FileName = "http://msdn.microsoft.com/data/mdac/downloads/default.aspx";
					proc.Start();
					
					// Returning right after Close skips all library steps, so library stays null
					// and the Closing handler saves neither library nor window state.
					this.Close();
					return;
				}

				//Create Library FIle
				if (LibraryName == "")
				{
					// The name is resolved in order: command-line argument, then the previous
					// library from window state, then the Globals default. For example, with no
					// argument and no previous name, the default is used and created if it is
					// missing.
					LibraryName = windowstate.PreviousLibraryName;
					if (LibraryName == "")
					{
						LibraryName = Globals.LibraryName;
						// no default library file, create a new one.
						if (!File.Exists(LibraryName))
						{
							// The new library is saved at once so the file exists, and the
							// File.Exists test below then opens it. Because library is no longer
							// null, OpenLibrary reuses this object instead of constructing one on
							// the temp path.
							library = new Library(LibraryName);
							library.Progress+= new Library.ProgressEventHandler(library_Progress);
							SaveLibrary(LibraryName, false);
							newLibraryCreated = true;
						}
					}
					// There are three cases: the file exists and is opened; only its temp working
					// copy exists and is copied back first; or neither exists and a new library is
					// created.
					if (File.Exists(LibraryName))
					{
						OpenLibrary(LibraryName);
					}
					else if (File.Exists(Globals.GetTempLibraryName(LibraryName)))
					{
						// The temp copy overwrites the target, and OpenLibrary then copies that
						// file back to the temp name again before opening it.
						File.Copy(Globals.GetTempLibraryName(LibraryName), LibraryName, true);
						OpenLibrary(LibraryName);
					}
					else
					{
						library = new Library(LibraryName);
						library.Progress+= new Library.ProgressEventHandler(library_Progress);
						SaveLibrary(LibraryName, false);
						OpenLibrary(LibraryName);
						newLibraryCreated = true;
					}
				}
				else
				{
					// A name given on the command line goes through the same three cases, with no
					// fallback to the previous or default library.
					if(File.Exists(LibraryName))
					{
						OpenLibrary(LibraryName);
					}
					else if (File.Exists(Globals.GetTempLibraryName(LibraryName)))
					{
						File.Copy(Globals.GetTempLibraryName(LibraryName), LibraryName, true);
						OpenLibrary(LibraryName);
					}				
					else
					{
						library = new Library(LibraryName);
						library.Progress+= new Library.ProgressEventHandler(library_Progress);
						SaveLibrary(LibraryName, false);
						OpenLibrary(LibraryName);
						newLibraryCreated = true;
					}
				}

				#endregion
				
				//Remove the thumbnails of removed items from the cache
				Globals.SplashWindow.SetProgress(60, "Refreshing Thumbnail Database...");
				// Each path the library reports as removed has its cached thumbnail dropped, so
				// the cache does not keep images of photos that are no longer in the library.
				foreach (string photoPath in library.RemovedPhotoPaths)
				{
					pmControlThumbnails.RemoveThumb(photoPath);
				}

				Globals.SplashWindow.SetProgress(70, "Initializing Annotation Panel...");
				//Initialize Annotation Panel
				InitializeAnnotationPanel();

				//AddEventHancler
				library.searchPhotoList.SearchCompleted+= new EventHandler(searchPhotoList_SearchCompleted);
				// These handlers are attached once, here, after the library object has its final
				// value; library.Progress is attached at creation instead.
				library.folderList.FolderAdded+= new FolderAddedEventHandler(folderList_FolderAdded);
				library.LibraryChanged+= new EventHandler(library_LibraryChanged);

				//Change Window State from Recent State
				Globals.SplashWindow.SetProgress(80, "Changing Window States...");
				// ChangeWindowState must follow OpenLibrary because it restores search selections
				// from library.lastSearchContent and reads the static person list.
				ChangeWindowState();

				ShowLibraryInfo();
				Globals.SplashWindow.SetProgress(100, "Done !");

				// The splash is set to null after fading so the catch block will not close it a
				// second time.
				Globals.SplashWindow.FadeOut();
				Globals.SplashWindow = null;
				// The folder browser opens only after the splash is gone, and only for a library
				// created during this start.
				if(newLibraryCreated) OpenFolderBrowser();
			}
			catch (Exception ex)
			{
				// The splash may still be up if the failure came before FadeOut, so it is closed
				// here.
				if (Globals.SplashWindow != null)
				{
					Globals.SplashWindow.Close();
					Globals.SplashWindow = null;
				}
				// A null library means no library object was ever created, and the window closes.
				// Otherwise the error is shown and the window stays open with whatever steps had
				// finished.
				if (library == null)
				{
					MessageBox.Show("There is a problem in creating PhotoMesa library. \r\nPlease contact support@vendor.example if you keep getting this error.");
					this.Close();
					return;
				}
				// A failure after the library exists is shown too.
				MessageBox.Show(ex.Message);
			}
		}

        /// <summary>
        /// Every person item is deselected. For items carrying a PersonLabelInfo, LastUsed is reset
        /// to FirstUsed and shown in column index 3 in MM/dd/yy HH:mm form. Items with a null Tag
        /// are only deselected.
        /// </summary>
        private void InitializeAnnotationPanel()
		{
			PersonLabelInfo pli;

			foreach(ListViewItem item in lstPeople.Items)
			{
				item.Selected = false;
				pli = (PersonLabelInfo)item.Tag;
				if(pli != null)
				{
					pli.LastUsed = pli.FirstUsed;
					item.SubItems[3].Text = pli.LastUsed.ToString("MM/dd/yy HH:mm");
				}
			}
			lstPeople.BackColor = Color.White;
			lstPeople.ForeColor = Color.Black;
		}

		/// <summary>
		/// Every saved setting is pushed into the controls. UpdateWindowState does the reverse, so
		/// a new setting needs a line in both. Menu check states are set before any panel opens or
		/// closes because the Resize handler reads them.
		/// </summary>
		private void ChangeWindowState()
		{
			if (windowstate.ThumbnailsZoomMode)
				radioZoom.Checked = true;
			else
				radioScroll.Checked = true;
			
			//Open/Close Panels
			if (windowstate.OpenPhoto) mnuPhotoPanel.Checked = true;
			else mnuPhotoPanel.Checked = false;
			if (windowstate.OpenThumbnails) mnuThumbnailsPanel.Checked = true;
			else mnuThumbnailsPanel.Checked = false;
			if (windowstate.OpenCollection) mnuCollectionsPanel.Checked = true;
			else mnuCollectionsPanel.Checked = false;

			// Mono under X answers its own sizing of the panels before Load late, and a panel closed
			// here to zero size would get its old size back from that answer: the answers are handled
			// first. Nor is the photo panel opened with the thumbnails only to be closed at once.
			Application.DoEvents();
			// Worked cases: with thumbnails on and photo on, thumbnails open; with thumbnails off,
			// they close; with thumbnails on but photo off, neither call runs and the thumbnails
			// panel keeps its current size.
			if (windowstate.OpenThumbnails && windowstate.OpenPhoto) OpenThumbnailsPanel();
			else if (!windowstate.OpenThumbnails) CloseThumbnailsPanel();

			if (windowstate.OpenPhoto) OpenPhotoPanel();
			else ClosePhotoPanel();

			if (windowstate.OpenCollection) OpenCollectionsPanel();
			else CloseCollectionsPanel();

			//Resizing Main form
			// The saved place wins over the designer's CenterScreen, which Mono applies after Load.
			this.StartPosition = FormStartPosition.Manual;
			// When Maximized is set, Size is not assigned, so the designer size stays as the
			// form's normal size.
			this.Location = new Point(windowstate.WindowLocation.X, windowstate.WindowLocation.Y);
			if (windowstate.Maximized) 
				this.WindowState = FormWindowState.Maximized;
			else
				this.Size = new Size(windowstate.WindowSize.Width, windowstate.WindowSize.Height);
			
			//Resizing Collections Panel
			panelCollectionsContainer.Size  = new Size(windowstate.CollectionsPanelSize,panelCollectionsContainer.Height);
			// The thumbnails height, collections width and photo-info width come straight from the
			// saved values, with no clamping here. The Resize handler clamps only when the window
			// is later resized in the normal state.
			panelThumbnailsContainer.Size=new Size(panelThumbnailsContainer.Width, windowstate.ThumbnailsPanelSize);
			photopanel.panelPVInfo.Size=new Size(windowstate.PhotoInfoPanelSize, photopanel.panelPVInfo.Height);
						
			// The indices are the int casts of the search list's GroupType, SortType and
			// CollectionSortType that UpdateWindowState stores.
			SelectGroupByMenu(windowstate.ThumbnailGroupIndex); 
			SelectSortByMenu(windowstate.ThumbnailSortIndex);
			SelectSortGroupByMenu(windowstate.SortGroupIndex);

			if (windowstate.HideLabel)
				photopanel.HideLabel();
			else
				photopanel.ShowLabel();

			if(windowstate.EnhancedSorting)
			{
				menuItemEnhancedSorting.Checked = true;
				buttonSortGroupBy.Visible = true;
			}
			else
			{
				menuItemEnhancedSorting.Checked = false;
				buttonSortGroupBy.Visible = false;
			}

			menuItemDefaultPeopleSearchAnd.Checked = windowstate.SearchPeopleAND;
			menuItemDefaultPeopleSearchOr.Checked = !windowstate.SearchPeopleAND;
			menuItemDefaultCategorySearchAnd.Checked = windowstate.SearchCategoryAND;
			menuItemDefaultCategorySearchOr.Checked = !windowstate.SearchCategoryAND;

			// The stored value is the int of a SearchResultTypes member. A value matching none of
			// the four leaves these menu items as the designer set them.
			if(windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowUnhiddenPhotos)
				menuItemShowUnhiddenPhotos.Checked = true;
			else if(windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowAllPhotos)
				menuItemShowAllPhotos.Checked = true;
			else if(windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowRepresentativePhotos)
				menuItemShowRepresentativePhotos.Checked = true;
			else if(windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowFavoritePhotosOnly)
				menuItemShowFavoritePhotosOnly.Checked = true;

			// TrackBar.Value throws ArgumentOutOfRangeException when the saved size lies outside
			// the slider's Minimum..Maximum, and Load's catch block then reports it.
			trackBarCVSlider.Value = windowstate.ThumbnailSize;
			
			UpdateThumbnailGroupSpacing();
			UpdateThumbnailImageSpacing();
			UpdateThumbnailFrame();
			UpdateThumbnailDropShadow();
			
			InitializeLastSearch();
			// The tab is selected after the last search is restored into the search lists.
			tabControlLV.SelectedIndex = windowstate.TabIndex;
			
			#region Expanding List
			collapsiblePanelFolder.Size = new Size(collapsiblePanelFolder.Width, windowstate.SearchFolderSize);
			collapsiblePanelCategories.Size = new Size(collapsiblePanelCategories.Width, windowstate.SearchCategorySize);
			collapsiblePanelPeople.Size = new Size(collapsiblePanelPeople.Width, windowstate.SearchPeopleSize);
			collapsiblePanelMonth.Size =  new Size(collapsiblePanelMonth.Width,  windowstate.SearchMonthSize);
			collapsiblePanelYear.Size =  new Size(collapsiblePanelYear.Width,  windowstate.SearchYearSize);
			// A saved height of zero or less falls back to 200. Together with the save rule in
			// UpdateWindowState, this means a collapsed annotation panel reopens at 200.
			collapsiblePanelAnnotationPeople.Size = new Size(collapsiblePanelAnnotationPeople.Width, windowstate.AnnotationPeopleSize>0?windowstate.AnnotationPeopleSize:200);
			collapsiblePanelAnnotationCategories.Size = new Size(collapsiblePanelAnnotationCategories.Width, windowstate.AnnotationCategorySize>0?windowstate.AnnotationCategorySize:200);

			// Columns are addressed by index, so the people lists need at least five and three
			// columns, and the other lists at least two.
			lstPeople.Columns[0].Width = windowstate.AnnotationPeopleFirstNameWidth;
			lstPeople.Columns[1].Width = windowstate.AnnotationPeopleLastNameWidth;
			lstPeople.Columns[2].Width = windowstate.AnnotationPeopleCountWidth;
			lstPeople.Columns[3].Width = windowstate.AnnotationPeopleLastUsedWidth;
			lstPeople.Columns[4].Width = windowstate.AnnotationPeopleHotkeyWidth;
			// The saved order is an int cast back to SortOrder, where 0 is None, 1 is Ascending
			// and 2 is Descending.
			lstPeople.ExternalSort(windowstate.AnnotationPeopleSortBy, (System.Windows.Forms.SortOrder) windowstate.AnnotationPeopleSortOrder);
			
			lstSearchPeople.Columns[0].Width = windowstate.SearchPeopleFirstNameWidth;
			lstSearchPeople.Columns[1].Width = windowstate.SearchPeopleLastNameWidth;
			lstSearchPeople.Columns[2].Width = windowstate.SearchPeopleCountWidth;
			lstSearchPeople.ExternalSort(windowstate.SearchPeopleSortBy, (System.Windows.Forms.SortOrder) windowstate.SearchPeopleSortOrder);
			
			treeListViewCategory.Columns[0].Width = windowstate.SearchCategoryWidth;
			treeListViewCategory.Columns[1].Width = windowstate.SearchCategoryCountWidth;

			treeListViewFolder.Columns[0].Width = windowstate.SearchFolderWidth;
			treeListViewFolder.Columns[1].Width = windowstate.SearchFolderCountWidth;

			listViewMonth.Columns[0].Width = windowstate.SearchMonthWidth;
			listViewMonth.Columns[1].Width = windowstate.SearchMonthCountWidth;
			listViewMonth.ExternalSort(windowstate.SearchMonthSortBy, (System.Windows.Forms.SortOrder) windowstate.SearchMonthSortOrder);

			listViewYear.Columns[0].Width = windowstate.SearchYearWidth;
			listViewYear.Columns[1].Width = windowstate.SearchYearCountWidth;
			listViewYear.ExternalSort(windowstate.SearchYearSortBy, (System.Windows.Forms.SortOrder) windowstate.SearchYearSortOrder);

			// Panel states are applied after the heights, so each panel starts from its saved
			// height and is then expanded or collapsed.
			collapsiblePanelFolder.PanelState = (windowstate.SearchFolderOpen)?CollapsiblePanelState.Maximized:CollapsiblePanelState.Minimized;
			collapsiblePanelPeople.PanelState = (windowstate.SearchPeopleOpen)?CollapsiblePanelState.Maximized:CollapsiblePanelState.Minimized;
			collapsiblePanelCategories.PanelState = (windowstate.SearchCategoryOpen)?CollapsiblePanelState.Maximized:CollapsiblePanelState.Minimized;
			collapsiblePanelMonth.PanelState = (windowstate.SearchMonthOpen)?CollapsiblePanelState.Maximized:CollapsiblePanelState.Minimized;
			collapsiblePanelYear.PanelState = (windowstate.SearchYearOpen)?CollapsiblePanelState.Maximized:CollapsiblePanelState.Minimized;
			collapsiblePanelAnnotationPeople.PanelState = (windowstate.AnnotationPeopleOpen)?CollapsiblePanelState.Maximized:CollapsiblePanelState.Minimized;
			collapsiblePanelAnnotationCategories.PanelState = (windowstate.AnnotationCategoryOpen)?CollapsiblePanelState.Maximized:CollapsiblePanelState.Minimized;

			checkShowIndexedFolders.Checked = windowstate.ShowIndexedFolder;
			checkBoxSubfolders.Checked = windowstate.SelectSubfolders;

			pmControlThumbnails.ShowTip = windowstate.NavigationIndicatorShowTips;


			// Filter is set on the static photo list, so the saved exclusions apply to every user
			// of that list, not only this form.
			NeoPhotoMesaModel.Library.photoList.Filter = windowstate.Exclusions;
			#endregion

			// The people lists are reordered to the saved name order. Names missing from the
			// library are dropped by GetPLIList.
			lstPeople.ManualSort(GetPLIList(windowstate.AnnotationPeople));
			lstSearchPeople.ManualSort(GetPLIList(windowstate.SearchPeople));
		}

		/// <summary>
		/// Each saved name is looked up in the static person list, keeping the input order. A null
		/// list gives an empty result, and names the indexer returns null for are skipped; for
		/// example, two names with the second unknown yield a one-element list.
		/// </summary>
		private ArrayList GetPLIList(ArrayList namelist)
		{
			ArrayList list = new ArrayList();
			if(namelist != null)
			{
				foreach(string name in namelist)
				{
					PersonLabelInfo pli = Library.personList[name];
					if(pli != null)
						list.Add(pli);
				}
			}
			return list;
		}
		
		/// <summary>
		/// The search panel is rebuilt from library.lastSearchContent. Text items are joined with a
		/// space after each one, so "beach" and "sunset" become "beach sunset " with a trailing
		/// space. Matching folders, categories, months, years and people are checked, and entries
		/// not found are skipped. The search then runs with SearchAll(false).
		/// </summary>
		private void InitializeLastSearch()
		{
			if(library.lastSearchContent.SearchText.Count > 0)
			{
				string searchText = "";
				foreach(string item in library.lastSearchContent.SearchText)
				{
					searchText += item + " ";
				}
				txtSearch.Text = searchText;
			}
			if(library.lastSearchContent.SearchFolder.Count > 0)
			{
				TreeListViewItem item;
				foreach(string folderName in library.lastSearchContent.SearchFolder)
				{
					// Folders and months are found by name string, years by int, and people and
					// categories by their label objects.
					item = treeListViewFolder.FindTreeListViewItem(folderName);
					if(item != null)
					{
						// The tree is expanded down to the item before checking it, so a checked
						// folder or category deep in the tree is visible.
						treeListViewFolder.ExpandRootToNode(item);
						treeListViewFolder.Check(item, true);
					}
				}
			}
			if(library.lastSearchContent.SearchMonth.Count > 0)
			{
				ListViewItem item;
				foreach(String name in library.lastSearchContent.SearchMonth)
				{
					item = listViewMonth.FindListViewItem(name);
					if(item != null)
					{
						listViewMonth.Check(item);
					}
				}
			}
			if(library.lastSearchContent.SearchYear.Count > 0)
			{
				ListViewItem item;
				foreach(Int32 year in library.lastSearchContent.SearchYear)
				{
					item = listViewYear.FindListViewItem(year);
					if(item != null)
					{
						listViewYear.Check(item);
					}
				}
			}
			if(library.lastSearchContent.SearchPeople.Count > 0)
			{
				ListViewItem item;
				foreach(PersonLabelInfo pli in library.lastSearchContent.SearchPeople)
				{
					item = lstSearchPeople.FindListViewItem(pli);
					if(item != null)
					{
						lstSearchPeople.Check(item);
					}
				}
			}
			if(library.lastSearchContent.SearchCategory.Count > 0)
			{
				TreeListViewItem item;
				foreach(CategoryLabelInfo cli in library.lastSearchContent.SearchCategory)
				{
					item = treeListViewCategory.FindTreeListViewItem(cli);
					if(item != null)
					{
						treeListViewCategory.ExpandRootToNode(item);
						treeListViewCategory.Check(item, true);
					}
				}
			}

			// This is set before SearchAll so the search uses the saved show-photos option.
			library.searchPhotoList.SearchResultType = (SearchResultTypes)windowstate.ThumbnailShowPhotosOption;
			
			SearchAll(false);
		}
		/// <summary>
		/// The library never opens the named file itself. The file is copied over its temp name and
		/// that copy is opened. If the file is missing, nothing happens: LibraryName is unchanged
		/// and library may stay null. After opening, the search query lists are refreshed from the
		/// last search and the title is updated.
		/// </summary>
		private void OpenLibrary(string filename)
		{
			if (File.Exists(filename))
			{
				File.Copy(filename, Globals.GetTempLibraryName(filename), true);
				LibraryName = filename;
				if (library == null)
				{
					// A library created here is constructed on the temp path, whereas the ones
					// created in Load are constructed on the real name.
					library = new Library(Globals.GetTempLibraryName(filename));
					library.Progress+= new Library.ProgressEventHandler(library_Progress);
				}
				library.OpenLibrary(Globals.GetTempLibraryName(filename));
				searchQuery.UpdateTextList(library.lastSearchContent.SearchText);
				searchQuery.UpdateFolderList(library.lastSearchContent.SearchFolder);
				searchQuery.UpdatePeopleList(library.lastSearchContent.SearchPeople);
				searchQuery.UpdateCategoryList(library.lastSearchContent.SearchCategory);
				searchQuery.UpdateMonthList(library.lastSearchContent.SearchMonth);
				searchQuery.UpdateYearList(library.lastSearchContent.SearchYear);
				UpdateLibraryInfo();
			}
		}
		
		/// <summary>
		/// The title reads as software name, version, " - ", library path, with " *" appended while
		/// LibraryInfoChanged is true.
		/// </summary>
		private void UpdateLibraryInfo()
		{
			this.Text = Globals.SoftwareName + " " + Globals.SoftwareVersion + " - " + 
				LibraryName + 
				((library.LibraryInfoChanged) ? " *" : "");
		}
		
		/// <summary>
		/// Counts are reset first, then each photo adds one to its folder, categories, people, year
		/// and month. The month key is the full month name in the current culture.
		/// </summary>
		private void UpdateSearchPanel(ICollection photolist)
		{
			InitializeSearchPanelCount(false);
			foreach (PhotoInfo photo in photolist)
			{
				treeListViewFolder.CountFolder(photo.Folder);

				if(photo.GetCategoriesCount > 0)
					treeListViewCategory.CountCategory(photo.GetCategories);

				if(photo.GetPeopleCount > 0)
					lstSearchPeople.CountPeople(photo.GetPeople);

				listViewYear.CountYear(photo.CreationDate.Year);
				listViewMonth.CountMonth(photo.CreationDate.ToString("MMMM"));
			}
		}
		/// <summary>
		/// The same full flag is passed to all five lists.
		/// </summary>
		private void InitializeSearchPanelCount(bool full)
		{
			this.lstSearchPeople.ResetCount(full);
			this.listViewYear.ResetCount(full);
			this.listViewMonth.ResetCount(full);
			this.treeListViewCategory.ResetCount(full);
			this.treeListViewFolder.ResetCount(full);
		}

		/// <summary>
		/// Option is compared with the int values of WINDOW_MODE, and any other value changes
		/// nothing. Each open or close call runs only when the panel's size shows it is in the
		/// other state, so repeating a preset does not toggle panels.
		/// </summary>
		private void ChangeWindowForm(int option)
		{
			// One layout for all the panels of a preset: a panel closed to zero size right after
			// another panel's change would get its old size back from the window system's late
			// answer to that change (Mono under X).
			SuspendLayout();
			switch(option)
			{
				case (int)Globals.WINDOW_MODE.Setup :
					this.mnuPhotoPanel.Checked = false; //Close Photo Panel
					this.mnuThumbnailsPanel.Checked = true; //Open Thumbnails Panel
					this.mnuCollectionsPanel.Checked = false; //Close Collections Panel

					if(panelCollectionsContainer.Width > 0)
						CloseCollectionsPanel();
					if(panelPhotoContainer.Height > 0)
						ClosePhotoPanel();

					// Setup leaves only the thumbnails panel in zoom mode. Browsing adds the
					// collections panel on the search tab. Preview opens all three panels and uses
					// scroll mode.
					radioZoom.Checked = true; //Thumbnail Zoom Mode
					
					break;

				case (int)Globals.WINDOW_MODE.Browsing :
					this.mnuPhotoPanel.Checked = false; //Close Photo Panel
					this.mnuThumbnailsPanel.Checked = true; //Open Thumbnails Panel
					this.mnuCollectionsPanel.Checked = true; //Open Collections Panel

					if(panelCollectionsContainer.Width == 0)
						OpenCollectionsPanel();
					tabControlLV.SelectedIndex = 0; //Search Tab

					if(panelPhotoContainer.Height > 0)
						ClosePhotoPanel();

					radioZoom.Checked = true; //Thumbnail Zoom Mode
					break;

				case (int)Globals.WINDOW_MODE.Preview :
					this.mnuPhotoPanel.Checked = true; //Open Photo Panel
					this.mnuThumbnailsPanel.Checked = true; //Open Thumbnails Panel
					this.mnuCollectionsPanel.Checked = true; //Open Collections Panel

					if(panelCollectionsContainer.Width == 0)
						OpenCollectionsPanel();
					if(panelThumbnailsContainer.Height == 0)
						OpenThumbnailsPanel();
					tabControlLV.SelectedIndex = 0; //Search Tab
					if(panelPhotoContainer.Height == 0)
						OpenPhotoPanel();

					radioScroll.Checked = true; //Thumbnail Scroll Mode
					break;
			}
			ResumeLayout();
		}
		/// <summary>
		/// Only the normal window state is handled, and panels are only ever shrunk, never grown.
		/// Example: with a client height of 500, a splitter of 4 and a status bar of 22, the limit
		/// is 474, so a 600-high thumbnails panel becomes 474. A negative limit becomes 0.
		/// </summary>
		private void FrmPhotoMesa_Resize(object sender, System.EventArgs e)
		{
			if(this.WindowState == FormWindowState.Minimized)
				return;
			if (this.WindowState == FormWindowState.Normal)
			{
				int maxHeight, maxWidth;
				if (mnuThumbnailsPanel.Checked && mnuPhotoPanel.Checked)
				{
					maxHeight = this.ClientSize.Height - HSplitterPM.Size.Height - statusBarPM.Height;
					if (maxHeight < 0) 
						maxHeight = 0;
					if (maxHeight < panelThumbnailsContainer.Height)
						panelThumbnailsContainer.Size = new Size(panelThumbnailsContainer.Width, maxHeight);
				}
				if (mnuCollectionsPanel.Checked)
				{
					maxWidth = this.ClientSize.Width - VSplitterPM.Size.Width;
					if (maxWidth < 0) 
						maxWidth = 0;
					if (maxWidth < panelCollectionsContainer.Width)
						panelCollectionsContainer.Size = new Size(maxWidth, panelCollectionsContainer.Height);
				}
			}
		}

		/// <summary>
		/// Steps run in order: photo metadata is written only when both change flags are set, then
		/// the library is saved, then window state is captured and written. The thumbnail control
		/// is shut down even when no library was loaded.
		/// </summary>
		private void FrmPhotoMesa_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(library != null)
			{
				if (library.LibraryInfoChanged && library.PhotoInfoChanged)
					Globals.SaveMetadataToPhotos(Library.photoList.GetPhotoList, false);

				// A library marked as new goes through SaveLibraryAs; otherwise it is saved under
				// its current name.
				if (NewLibrary)
					SaveLibraryAs();
				else
					SaveLibrary(LibraryName, true);

				// UpdateWindowState must fill the object before SaveWindowState writes it, or the
				// previous session's values would be saved.
				UpdateWindowState();
				windowstate.SaveWindowState();
			}
			
			this.pmControlThumbnails.Shutdown();
		}
		/// <summary>
		/// Reads every control that ChangeWindowState sets back into windowstate, plus the current
		/// library name, which becomes the fallback on the next start without an argument.
		/// </summary>
		private void UpdateWindowState()
		{
			//Additional Window Information
			windowstate.PreviousLibraryName = LibraryName;
			
			//Main Window Size for Recent State
			windowstate.WindowLocation = new Point(this.Location.X, this.Location.Y);
			windowstate.WindowSize = new Size(this.Size.Width, this.Size.Height);
			windowstate.Maximized = (this.WindowState == FormWindowState.Maximized) ? true : false;
			
			//Collections Panel Size
			windowstate.CollectionsPanelSize = panelCollectionsContainer.Width;
			// The photo panel height is saved here as well, although ChangeWindowState does not
			// read it back.
			windowstate.ThumbnailsPanelSize = panelThumbnailsContainer.Height;
			windowstate.PhotoPanelSize = panelPhotoContainer.Height;
			windowstate.PhotoInfoPanelSize = photopanel.panelPVInfo.Width;
			
			//CoverView Sortby
			windowstate.ThumbnailSortIndex = (int)library.searchPhotoList.SortType;
			//CoverView Groupby
			windowstate.ThumbnailGroupIndex = (int)library.searchPhotoList.GroupType;
			windowstate.SortGroupIndex = (int)library.searchPhotoList.CollectionSortType;
			//Save Enhanced Sorting State
			windowstate.EnhancedSorting = menuItemEnhancedSorting.Checked;
			//CoverView SliderSize
			windowstate.ThumbnailSize = trackBarCVSlider.Value;
			//CoverView Zoom Mode or Scroll Mode
			windowstate.ThumbnailsZoomMode = radioZoom.Checked;
			
			//Open/Close Panel State
			windowstate.OpenPhoto = mnuPhotoPanel.Checked; //Open Photo Panel or Not
			windowstate.OpenThumbnails = mnuThumbnailsPanel.Checked; //Open Thumbnails Panel or Not
			windowstate.OpenCollection = mnuCollectionsPanel.Checked; //Open Collections Panel or Not
			windowstate.HideLabel = photopanel.HiddenLabel; //Hide Label in PhotoPanel

			windowstate.TabIndex = tabControlLV.SelectedIndex; //Selected index of TabControlLV
			
			#region Expanding List
			windowstate.SearchFolderOpen = (collapsiblePanelFolder.PanelState == CollapsiblePanelState.Maximized)?true:false;
			windowstate.SearchPeopleOpen = (collapsiblePanelPeople.PanelState == CollapsiblePanelState.Maximized)?true:false;
			windowstate.SearchCategoryOpen = (collapsiblePanelCategories.PanelState == CollapsiblePanelState.Maximized)?true:false;
			windowstate.SearchMonthOpen = (collapsiblePanelMonth.PanelState == CollapsiblePanelState.Maximized)?true:false;
			windowstate.SearchYearOpen = (collapsiblePanelYear.PanelState == CollapsiblePanelState.Maximized)?true:false;
			windowstate.AnnotationCategoryOpen = (collapsiblePanelAnnotationCategories.PanelState == CollapsiblePanelState.Maximized)?true:false;
			windowstate.AnnotationPeopleOpen = (collapsiblePanelAnnotationPeople.PanelState == CollapsiblePanelState.Maximized)?true:false;
			windowstate.ShowIndexedFolder = checkShowIndexedFolders.Checked;
			windowstate.SelectSubfolders = checkBoxSubfolders.Checked;
			#endregion

			#region Expanding List Size
			windowstate.SearchFolderSize = collapsiblePanelFolder.Height;
			windowstate.SearchPeopleSize = collapsiblePanelPeople.Height;
			windowstate.SearchCategorySize = collapsiblePanelCategories.Height;
			windowstate.SearchYearSize = collapsiblePanelYear.Height;
			windowstate.SearchMonthSize = collapsiblePanelMonth.Height;
			// Heights above 100 are kept and anything else is saved as 200; for example, 60
			// becomes 200 and 150 stays 150.
			windowstate.AnnotationCategorySize = (collapsiblePanelAnnotationCategories.Height > 100) ? collapsiblePanelAnnotationCategories.Height : 200;
			windowstate.AnnotationPeopleSize = (collapsiblePanelAnnotationPeople.Height > 100) ? collapsiblePanelAnnotationPeople.Height : 200;

			windowstate.AnnotationPeopleFirstNameWidth = lstPeople.Columns[0].Width;
			windowstate.AnnotationPeopleLastNameWidth = lstPeople.Columns[1].Width;
			windowstate.AnnotationPeopleCountWidth = lstPeople.Columns[2].Width;
			windowstate.AnnotationPeopleLastUsedWidth = lstPeople.Columns[3].Width;
			windowstate.AnnotationPeopleHotkeyWidth = lstPeople.Columns[4].Width;
			windowstate.AnnotationPeopleSortBy = lstPeople.SortColumn;
			windowstate.AnnotationPeopleSortOrder = (int)lstPeople.Order;
			windowstate.SearchPeopleSortBy = lstSearchPeople.SortColumn;
			windowstate.SearchPeopleSortOrder = (int)lstSearchPeople.Order;
			windowstate.SearchMonthSortBy = listViewMonth.SortColumn;
			windowstate.SearchMonthSortOrder = (int)listViewMonth.Order;
			windowstate.SearchYearSortBy = listViewYear.SortColumn;
			windowstate.SearchYearSortOrder = (int)listViewYear.Order;
			
			windowstate.SearchFolderWidth = treeListViewFolder.Columns[0].Width;
			windowstate.SearchFolderCountWidth = treeListViewFolder.Columns[1].Width;
			
			windowstate.SearchCategoryWidth = treeListViewCategory.Columns[0].Width;
			windowstate.SearchCategoryCountWidth = treeListViewCategory.Columns[1].Width;
			
			windowstate.SearchPeopleFirstNameWidth = lstSearchPeople.Columns[0].Width;
			windowstate.SearchPeopleLastNameWidth = lstSearchPeople.Columns[1].Width;
			windowstate.SearchPeopleCountWidth = lstSearchPeople.Columns[2].Width;

			windowstate.SearchMonthWidth = listViewMonth.Columns[0].Width;
			windowstate.SearchMonthCountWidth = listViewMonth.Columns[1].Width;
			
			windowstate.SearchYearWidth = listViewYear.Columns[0].Width;
			windowstate.SearchYearCountWidth = listViewYear.Columns[1].Width;

			windowstate.SearchPeopleAND = menuItemDefaultPeopleSearchAnd.Checked;
			windowstate.SearchCategoryAND = menuItemDefaultCategorySearchAnd.Checked;

			// People are stored as display-name strings in on-screen order, and ChangeWindowState
			// maps them back through GetPLIList.
			windowstate.SearchPeople = GetSearchPeopleList();
			windowstate.AnnotationPeople = GetAnnotationPeopleList();
			#endregion
		}
		/// <summary>
		/// Every item's Tag is cast to PersonLabelInfo and its Text is collected in list order.
		/// </summary>
		private ArrayList GetSearchPeopleList()
		{
			ArrayList list = new ArrayList();
			PersonLabelInfo pli;
			foreach(ListViewItem item in lstSearchPeople.Items)
			{
				pli = (PersonLabelInfo) item.Tag;
				list.Add(pli.Text);
			}
			return list;
		}
		/// <summary>
		/// Same as the search list, except that items with a null Tag are skipped.
		/// </summary>
		private ArrayList GetAnnotationPeopleList()
		{
			ArrayList list = new ArrayList();
			PersonLabelInfo pli;
			foreach(ListViewItem item in lstPeople.Items)
			{
				pli = (PersonLabelInfo) item.Tag;
				if(pli != null)
					list.Add(pli.Text);
			}
			return list;
		}
	}
}
