/*
 * Keeps the main form's panels in step with the photo library. It saves and opens library files.
 * It reports counts in the status bar and keeps the people and category checkmarks matched to the
 * focused thumbnail. It also runs slideshows and next/previous browsing through thumbnail groups,
 * shows and hides the three panels, runs periodic autosave, rotates photos, and applies category
 * checks to photos. SlideShow, its timer tick and ShowNextSelectedPhoto share SlideShowFiles and
 * SlideShowFileIndex. The panel open and close methods share the saved splitter sizes in Globals,
 * so a closed panel reopens at its last size.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using SharpLibrary.WinControls;
using Fenrofen.PhotoMesaControl;
using Atalasoft.Imaging;
using Atalasoft.Imaging.ImageProcessing;
using Atalasoft.Imaging.ImageProcessing.Color;
using Atalasoft.Imaging.CodecsTarga;
using Atalasoft.Imaging.WinControls;
using Atalasoft.Imaging.Codec;
using NeoPhotoMesaModel;

namespace NeoPhotoMesaView
{
	public partial class FrmPhotoMesa : System.Windows.Forms.Form
	{
		/// <summary>
		/// Save PhotoMesa Library to disk
		/// </summary>
		private void SaveLibrary(string filename, bool auto)
		{
			// save top collections tree panel setting
			if (searchQuery.SearchText != null)
				library.lastSearchContent.SearchText = new ArrayList(searchQuery.SearchText);
			else
				library.lastSearchContent.SearchText = new ArrayList();
			// Each non-null query list is stored as a new ArrayList built from it; a null list is
			// stored as an empty one, so the saved search never holds null.
			if (searchQuery.SearchFolder != null)
				library.lastSearchContent.SearchFolder = new ArrayList(searchQuery.SearchFolder);
			else
				library.lastSearchContent.SearchFolder = new ArrayList();
			if (searchQuery.SearchMonth != null)
				library.lastSearchContent.SearchMonth = new ArrayList(searchQuery.SearchMonth);
			else
				library.lastSearchContent.SearchMonth = new ArrayList();
			if (searchQuery.SearchYear != null)
				library.lastSearchContent.SearchYear = new ArrayList(searchQuery.SearchYear);
			else
				library.lastSearchContent.SearchYear = new ArrayList();
			if (searchQuery.SearchPeople != null)
				library.lastSearchContent.SearchPeople = new ArrayList(searchQuery.SearchPeople);
			else
				library.lastSearchContent.SearchPeople = new ArrayList();
			if (searchQuery.SearchCategory != null)
				library.lastSearchContent.SearchCategory = new ArrayList(searchQuery.SearchCategory);
			else
				library.lastSearchContent.SearchCategory = new ArrayList();
			// The AND/OR choice for people and categories comes from the menu check states, not
			// from searchQuery.
			library.lastSearchContent.SearchPeopleAND = menuItemDefaultPeopleSearchAnd.Checked;
			library.lastSearchContent.SearchCategoryAND = menuItemDefaultCategorySearchAnd.Checked;

			//safe save to library: first save to temp library
			if(!Directory.Exists(PMControl.AppDataDir)) Directory.CreateDirectory(PMControl.AppDataDir);
			// If library.SaveLibrary throws, File.Copy is never reached and the file at filename
			// keeps its previous contents; the copy overwrites the destination.
			library.SaveLibrary(Globals.GetTempLibraryName(filename));
			//then copy temp library to destination library
			File.Copy(Globals.GetTempLibraryName(filename),filename,true);

			// The name and info are updated only after the copy succeeds, so a failed save leaves
			// LibraryName unchanged.
			LibraryName = filename;
			UpdateLibraryInfo();
		}

		public void ClearAll()
		{
			// The model is emptied first, then every view list. ResetSearch and SearchAll(false)
			// then rebuild the thumbnails from the empty library before the counts are refreshed.
			library.Clear();
			lstPeople.ClearAll();
			treeListViewFolder.ClearAll();
			treeListViewCategory.ClearAll();
			lstSearchPeople.ClearAll();
			listViewMonth.ClearAll();
			listViewYear.ClearAll();
			ResetSearch();
			SearchAll(false);
			ShowLibraryInfo();
			UpdateNumberOfPeople();
			// A full collection and finalizer wait run after all references above have been
			// dropped.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		private void mnuOpenLibrary_Click(object sender, System.EventArgs e)
		{
			OpenLibraryDialog();
		}

		private void OpenLibraryDialog()
		{
			// Nothing happens unless the dialog returns OK and the file exists; extensions are
			// compared in lower case, so ".PDB" takes the same branch as ".pdb".
			if (openFileDialog.ShowDialog() == DialogResult.OK && File.Exists(openFileDialog.FileName))
			{
				FileInfo fi = new FileInfo(openFileDialog.FileName);
				if (fi.Extension.ToLower() == ".pdb")
				{
					// The progress window is kept in Globals for the length of the import. Because
					// the exception is caught, it is always closed, disposed and cleared
					// afterwards.
					Globals.ProgressWindow = new FrmProgress();
					Globals.ProgressWindow.Show();
					try
					{
						library.OpenPhotoFinderLibrary(openFileDialog.FileName);
					}
					catch (Exception ex)
					{
						// A failed import is shown; the photos read before the failure stay.
						MessageBox.Show(ex.Message);
					}
					Globals.ProgressWindow.Close();
					Globals.ProgressWindow.Dispose();
					Globals.ProgressWindow = null;
					// Unlike the .photomesadb branch, this one never calls ClearAll, so the
					// imported photos join the current library; the search is then rebuilt whether
					// or not the import succeeded.
					ResetSearch();
					SearchAll(false);
				} 
				else if (fi.Extension.ToLower() == ".photomesadb") 
				{
					// Pending work is saved before the current library is replaced: a new library
					// goes through SaveLibraryAs, a changed named one is saved in place, and only
					// then is everything cleared and the file opened.
					if(NewLibrary) SaveLibraryAs();
					else if(library.LibraryInfoChanged) SaveLibrary(LibraryName, false);
					ClearAll();
					OpenLibrary(openFileDialog.FileName);
					// The opened library has a file: Save no longer asks for a name.
					NewLibrary = false;
					// update the default category checkbox setting
					InitializeAnnotationPanel();
					// Both initializers run after OpenLibrary, against the library just loaded.
					InitializeLastSearch();
				}
			}
		}

		public void ShowLibraryInfo()
		{
			if (library != null)
			{
				// The folder count comes from the folder tree view and the photo count from the
				// static photo list. Example: 1 folder and 3 photos give " 1 Folder and 3 Photos";
				// with 1 photo the text reads "1 Photo indexed". The panel label gets a leading
				// space, the status bar does not.
				int folders = treeListViewFolder.FolderListCount;
				int photos = NeoPhotoMesaModel.Library.photoList.Count;
				lblCollectionsPanel.Text = " " + folders + ((folders == 1)? " Folder":" Folders") + " and " +
					photos + ((photos == 1)? " Photo indexed":" Photos");
				sbMessage(folders.ToString() + ((folders == 1)? " Folder":" Folders") + " and " +
					photos + ((photos == 1)? " Photo indexed":" Photos"));
			}
		}

		public void ShowSearchResultInfo()
		{
			if (library != null)
			{
				// Counts are taken from the search result, not the whole library. Example: 12
				// photos in 1 group with ShowAllPhotos gives "Thumbnails (All Photos): 12 Photos 1
				// Group". Any other option value leaves groupType empty.
				int photos = library.searchPhotoList.Count;
				int groups = library.searchPhotoList.GroupCount;
				string groupType = "";
				if (windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowAllPhotos) groupType = "(All Photos)"; 
				else if (windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowUnhiddenPhotos) groupType = "(Unhidden Photos)"; 
				else if (windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowRepresentativePhotos) groupType = "(Representative Photos)";
				else if (windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowFavoritePhotosOnly) groupType = "(Favorite Photos Only)";
				lblThumbnailsPanel.Text = "Thumbnails " + groupType + ": " + photos + ((photos == 1)? " Photo ":" Photos ") + groups + ((groups == 1)? " Group":" Groups");
				sbMessage("Total " + photos + ((photos == 1)? " Photo ":" Photos "));
			}
		}
		// Sync people checkmarks with thumbnails checkmarks
		public void ChecklstPeople(PhotoInfo photo)
		{
			if (photo != null) 
			{
				// All people are unchecked first, so names from the previously focused photo do
				// not stay checked; a null photo leaves the list fully unchecked.
				lstPeople.UnCheck();
				foreach (PersonLabelInfoWrapper pliw in photo.GetPeople) {
					PersonLabelInfo pli = pliw.PLI;
					lstPeople.Check(pli);
				}
			} 
			else 
			{
				lstPeople.UnCheck();
			}
		}

		// Sync checkmarks in Categories panel with thumbnails checkmarks
		public void ChecktvCategory(PhotoInfo photo)
		{
			if (photo != null) 
			{
				// Same pattern as ChecklstPeople, applied to the shared static category tree.
				Library.categoryTree.UnCheck();
				foreach (CategoryLabelInfoWrapper cliw in photo.GetCategories) {
					CategoryLabelInfo cli = cliw.CLI;
					Library.categoryTree.CheckCategory(cli, true);
				}
			} 
			else 
			{
				Library.categoryTree.UnCheck();
			}
		}

		public void DrawProgress(int percent)
		{
			// The progress bar is laid over the second status panel: X is the status bar's X plus
			// 2 plus the first panel's width, and its height is 2 less than the status bar. Any
			// value below 100 shows it again; exactly 100 hides it.
			pbPhotoMesa.Location = new Point(statusBarPM.Location.X + 2 + statusBarPM.Panels[0].Width, 
				statusBarPM.Location.Y + 2);  
			pbPhotoMesa.Size = new Size(statusBarPM.Panels[1].Width, statusBarPM.Height-2);
			pbPhotoMesa.BringToFront();
			pbPhotoMesa.Visible = true;
			pbPhotoMesa.Value = percent;
			if (percent == 100) pbPhotoMesa.Visible = false;
		}

		public void sbMessage(String msg)
		{
			// The first status panel holds messages; the second is covered by the progress bar in
			// DrawProgress.
			statusBarPM.Panels[0].Text = msg;
		}

		public void ShowPhotoDialog(bool slideshow)
		{
			// The window is initialized before it is shown modally with this form as owner.
			Globals.dlgPhotoWindow.Initialize(slideshow);
			Globals.dlgPhotoWindow.ShowDialog(this);
		}

		public void SlideShow(string[] strArray)
		{
			// A null or empty array leaves the timer and the current state untouched.
			if (strArray == null || strArray.Length == 0) return;
			SlideShowFiles = strArray;
			// The first photo is shown at once, so the first tick moves to index 1.
			SlideShowFileIndex = 0;
			timerSlideShow.Interval = Globals.SlideShowInterval;
			timerSlideShow.Enabled = true;
			// A path missing from the photo list is skipped, yet the timer keeps running.
			PhotoInfo pi = Library.photoList[SlideShowFiles[SlideShowFileIndex]];
			if (pi != null)
			{
				photopanel.ShowPhoto(pi);
				// An open photo window is reinitialized instead of being shown a second time.
				if (!Globals.dlgPhotoWindow.Visible)
				{
					ShowPhotoDialog(true);
				} else {
					Globals.dlgPhotoWindow.Initialize(true);
				}
			}
		}

		private void timerSlideShow_Tick(object sender, System.EventArgs e)
		{	
			// The index is advanced before the check. Example: with 3 files, ticks show indexes 1
			// and 2, and the third tick reaches 3, stops the timer and closes the photo window.
			SlideShowFileIndex++;
			if (SlideShowFileIndex >= 0 && SlideShowFileIndex < SlideShowFiles.Length)
			{
				PhotoInfo pi = Library.photoList[SlideShowFiles[SlideShowFileIndex]];
				if (pi != null)
				{
					photopanel.ShowPhoto(pi);
					if (!Globals.dlgPhotoWindow.Visible) {
						ShowPhotoDialog(true);	
					} else {
						Globals.dlgPhotoWindow.Initialize(true);
					}
				}
			}
			else 
			{
				timerSlideShow.Enabled = false;
				Globals.dlgPhotoWindow.Close();
			}
		}

		public void ShowNextSelectedPhoto(bool reverse)
		{
			// The index is clamped to 0..Length-1, so going past either end stays on the end
			// photo. Example: Length 4 at index 3 going forward becomes 4, then 3. Unlike the
			// tick, this never stops the timer or closes the window. With an empty array the index
			// ends at -1 and nothing is shown.
			if (reverse) SlideShowFileIndex--; else SlideShowFileIndex ++;
			if (SlideShowFileIndex < 0) SlideShowFileIndex = 0;
			if (SlideShowFileIndex >=SlideShowFiles.Length) SlideShowFileIndex = SlideShowFiles.Length-1;
			if (SlideShowFileIndex >= 0 && SlideShowFileIndex < SlideShowFiles.Length)
			{
				PhotoInfo pi = Library.photoList[SlideShowFiles[SlideShowFileIndex]];
				if (pi != null)
				{
					photopanel.ShowPhoto(pi);
					if (!Globals.dlgPhotoWindow.Visible) 
					{
						ShowPhotoDialog(true);
					} else {
						Globals.dlgPhotoWindow.Initialize(true);
					}
				}
			}
		}

		private void pmControlThumbnails_FocusChanged(object sender, System.EventArgs e)
		{
			if (pmControlThumbnails.FocusImage != null)  
			{
				PhotoInfo pi = null;
				PMImage img = pmControlThumbnails.FocusImage;
				// pi is null when the focused path is not in the photo list. In that case
				// ChecklstPeople and ChecktvCategory clear all checks.
				pi = Library.photoList[img.Path];
				// With the photo panel shown, focus only changes the displayed photo; otherwise it
				// updates the people and category checkmarks.
				if (mnuPhotoPanel.Checked) 
				{
					photopanel.ShowPhoto(pi);
				}
				else
				{
					ChecklstPeople(pi);
					ChecktvCategory(pi);
				}
			} 
			else
			{
				// Losing focus clears the photo panel.
				photopanel.ShowPhoto(null);
			}
		}

		private void btnDeleteName_Click(object sender, System.EventArgs e)
		{
			if (lstPeople.SelectedItems.Count > 0)
			{
				// The prompt switches between singular and plural. On OK, each selected person is
				// removed from the shared person list; items with a null Tag are skipped.
				if (MessageBox.Show(this,lstPeople.SelectedItems.Count.ToString() + 
					((lstPeople.SelectedItems.Count > 1)? " selected names": " selected name") +
					" will be removed from PhotoMesa (it will remove the selected names from photos but it will not remove photos)", 
					"Remove People", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning,
					MessageBoxDefaultButton.Button1) == DialogResult.OK)
				{
					foreach (ListViewItem lvi in lstPeople.SelectedItems) 
					{
						PersonLabelInfo pli = (PersonLabelInfo) lvi.Tag;
						if (pli != null) 
						{
							Library.personList.RemovePerson(pli);
						}
					}
				}
			}
		}

		void CreateNewPerson()
		{
			// One non-empty field is enough; the key is first + " " + last, so "Ann" with no last
			// name gives "Ann ".
			if (txtFirst.Text != "" || txtLast.Text != "") 
			{
				string key = txtFirst.Text + " " + txtLast.Text;
				// When AddPerson returns false, the entry under the same key is selected and
				// reported. The text boxes are cleared in both outcomes.
				if (!Library.personList.AddPerson(txtFirst.Text,txtLast.Text))
				{
					PersonLabelInfo pli = Library.personList[key];
					lstPeople.SelectPerson(pli);
					MessageBox.Show(this,pli.Text+" already exists in the list","Enter Name");
				}
				txtFirst.Text = "";
				txtLast.Text = "";
			}
			else
			{
				MessageBox.Show(this,"Please enter the person's first and last name","Enter Name");
			}
		}

		private void btnCreateName_Click(object sender, System.EventArgs e)
		{
			CreateNewPerson();
		}

		private void txtFirst_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter in either box creates the person. Ctrl+A needs Control as the only modifier,
			// so Ctrl+Shift+A does nothing here.
			if (e.KeyCode == Keys.Enter) 
			{
				CreateNewPerson();
			} 
			else if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control) 
			{
				txtFirst.SelectAll();
			}
		}

		private void txtLast_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter) 
			{
				CreateNewPerson();
			} 
			else if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control) 
			{
				txtLast.SelectAll();
			}
		}

		private void btnEditName_Click(object sender, System.EventArgs e)
		{
			// Editing needs exactly one selected name; the dialog opens at the list's top-left
			// corner in screen coordinates.
			if (lstPeople.SelectedItems.Count == 1) 
			{
				FrmEditName frmEN = new FrmEditName();
				PersonLabelInfo pli = (PersonLabelInfo) lstPeople.SelectedItems[0].Tag;
				if (pli != null) 
				{
					frmEN.FirstName = pli.FirstName;
					frmEN.LastName = pli.LastName;
					frmEN.Location = lstPeople.PointToScreen(new Point(0,0));
					if (frmEN.ShowDialog(this) == DialogResult.OK) 
					{
						if (frmEN.FirstName != "" || frmEN.LastName != "") 
						{
							// The duplicate check uses the same "first last" key format as
							// CreateNewPerson.
							if (Library.personList.ContainsKey(frmEN.FirstName + " " + frmEN.LastName))
							{
								MessageBox.Show(this,frmEN.FirstName + " " + frmEN.LastName+" already exists in the list","Edit Name");
							} else
							{
								Library.personList.UpdatePerson(pli,frmEN.FirstName,frmEN.LastName);
							}
						}
					}
					frmEN.Dispose();
				}
			}
		}

		private void btnCloseLV_Click(object sender, System.EventArgs e)
		{
			// Keeps the menu check in step when the panel is closed by its own button.
			CloseCollectionsPanel();
			mnuCollectionsPanel.Checked = false;
		}

		private void btnCloseCV_Click(object sender, System.EventArgs e)
		{
			// Closing thumbnails turns the photo panel's menu check on, so one of the two stays
			// checked.
			CloseThumbnailsPanel();
			mnuThumbnailsPanel.Checked = false;
			mnuPhotoPanel.Checked = true;
		}
		
		void CloseCollectionsPanel()
		{
			// The width is saved before being zeroed, so OpenCollectionsPanel can restore it; the
			// zero width also fires panelCollectionsContainer_Resize, which unchecks the menu.
			Globals.PreviousVsplitterPos = panelCollectionsContainer.Width;
			panelCollectionsContainer.Size = new Size(0,panelCollectionsContainer.Height);
		}

		void OpenCollectionsPanel()
		{
			int width = Globals.PreviousVsplitterPos;
			// With no saved width, a third of the client width is used, e.g. 900 gives 300. The
			// search box gets focus only on the first tab.
			if (width <= 0) width = this.ClientSize.Width/3;
			panelCollectionsContainer.Size = new Size(width,panelCollectionsContainer.Height);
			if (tabControlLV.SelectedIndex == 0) txtSearch.Focus();
		}

		void CloseThumbnailsPanel()
		{
			// The thumbnails' height is the saved split for both the thumbnail and photo panels.
			Globals.PreviousHsplitterPos = panelThumbnailsContainer.Height;
			// One layout for the whole change: a zero size set between two layouts can be undone
			// by the window system's late answer to the first (Mono under X).
			SuspendLayout();
			panelThumbnailsContainer.Size = new Size(panelThumbnailsContainer.Width,0);
			// Docking is laid out from the back of the z-order. These calls leave thumbnails at
			// the back, so they dock top first at height 0, the splitter goes below them, and the
			// photo panel fills the rest.
			panelThumbnailsContainer.BringToFront();
			HSplitterPM.BringToFront();
			panelPhotoContainer.BringToFront();
			panelThumbnailsContainer.Dock = DockStyle.Top;
			HSplitterPM.Dock = DockStyle.Top;
			panelPhotoContainer.Dock = DockStyle.Fill;
			ResumeLayout();
			// The photo panel then shows the focused thumbnail's photo, read from its Tag.
			if (pmControlThumbnails.Count > 0 && pmControlThumbnails.FocusImage != null) photopanel.ShowPhoto((PhotoInfo) pmControlThumbnails.FocusImage.Tag);
		}

		void OpenThumbnailsPanel()
		{
			// Reopening thumbnails restores the split, the same as reopening the photo panel.
			OpenPhotoPanel();
		}

		public void ClosePhotoPanel()
		{
			Globals.PreviousHsplitterPos = panelThumbnailsContainer.Height;
			// One layout, as in CloseThumbnailsPanel. The size goes to zero first: Mono under X answers
			// bringing a shown panel to front late, with the size the panel had then.
			SuspendLayout();
			// Here the z-order puts the photo panel at the back, so it docks at the bottom with
			// height 0, the splitter goes above it, and the thumbnails fill the rest.
			panelPhotoContainer.Size = new Size(panelThumbnailsContainer.Width,0);
			panelPhotoContainer.BringToFront();
			HSplitterPM.BringToFront();
			panelThumbnailsContainer.BringToFront();
			panelPhotoContainer.Dock = DockStyle.Bottom;
			HSplitterPM.Dock = DockStyle.Bottom;
			panelThumbnailsContainer.Dock = DockStyle.Fill;
			ResumeLayout();
			mnuThumbnailsPanel.Checked = true;
			mnuPhotoPanel.Checked = false;
		}

		void OpenPhotoPanel()
		{
			int height = Globals.PreviousHsplitterPos;
			// With no saved height, half the client height is used, e.g. 600 gives 300.
			if (height <= 0) height = this.ClientSize.Height/2;
			// One layout, as in CloseThumbnailsPanel.
			SuspendLayout();
			panelThumbnailsContainer.BringToFront();
			HSplitterPM.BringToFront();
			panelPhotoContainer.BringToFront();
			panelThumbnailsContainer.Size = new Size(panelThumbnailsContainer.Width,height);
			panelThumbnailsContainer.Dock = DockStyle.Top;
			HSplitterPM.Dock = DockStyle.Top;
			panelPhotoContainer.Dock = DockStyle.Fill;
			ResumeLayout();
			if (pmControlThumbnails.Count > 0 && pmControlThumbnails.FocusImage != null) photopanel.ShowPhoto((PhotoInfo) pmControlThumbnails.FocusImage.Tag);
		}


		private void timerAutoSave_Tick(object sender, System.EventArgs e)
		{
			try
			{
				// savecount cycles 1, 2, 3, 4, 0, so every fifth tick saves a changed library and
				// the other four write queued metadata. Any exception is dropped, so the next tick
				// runs as usual.
				savecount = (savecount+1) % 5;
				if (savecount == 0) 
				{
					if (library != null && library.LibraryInfoChanged) SaveLibrary(LibraryName, true);
				}
				else 
				{
					//save meta data to disk
					SaveMetaDataToImage();
				}
			}
			catch{}
		}

		void SaveMetaDataToImage()
		{
			if (photoinfochangedQue != null && photoinfochangedQue.Count > 0)
			{
				int count = 0;
				// The queue is walked from its end, so RemoveAt(i) never shifts entries not yet
				// visited. Only photos still flagged as changed and still in the library are
				// counted. The loop breaks once count reaches 6, so each tick makes at most six
				// writes; failed writes stay queued for a later tick.
				for (int i=photoinfochangedQue.Count-1; i>=0; i--)
				{
					PhotoInfo photo = (PhotoInfo) photoinfochangedQue[i];
					if (photo.PhotoInfoChanged && Library.photoList.ContainsKey(photo.Path))
					{
						count ++;
						if (photo.SetPhotoMetaData()) photoinfochangedQue.RemoveAt(i);
					}
					if (count > 5) break;
				}
			}
		}

		private void mnuCollectionsPanel_Click(object sender, System.EventArgs e)
		{
			// The menu check is toggled first, and the panel then follows the new state.
			mnuCollectionsPanel.Checked = !mnuCollectionsPanel.Checked;
			if (mnuCollectionsPanel.Checked) 
			{
				OpenCollectionsPanel();
			} 
			else 
			{
				CloseCollectionsPanel();
			}
		}

		private void mnuThumbnailsPanel_Click(object sender, System.EventArgs e)
		{
			mnuThumbnailsPanel.Checked = !mnuThumbnailsPanel.Checked;
			if (mnuThumbnailsPanel.Checked) 
			{
				OpenThumbnailsPanel();
			} 
			else 
			{
				CloseThumbnailsPanel();
				// Hiding thumbnails checks the photo panel's menu item, matching the layout
				// CloseThumbnailsPanel leaves.
				mnuPhotoPanel.Checked = true;
			}
		}

		private void mnuPhotoPanel_Click(object sender, System.EventArgs e)
		{
			mnuPhotoPanel.Checked = !mnuPhotoPanel.Checked;
			if (mnuPhotoPanel.Checked) 
			{
				OpenPhotoPanel();
			} 
			else 
			{
				ClosePhotoPanel();
				// Hiding the photo panel checks the thumbnails menu item, matching the layout
				// ClosePhotoPanel leaves.
				mnuThumbnailsPanel.Checked = true;
			}
		}

		private void panelCollectionsContainer_Resize(object sender, System.EventArgs e)
		{
			// Every resize, including a splitter drag, keeps the menu check in step. A non-zero
			// width is recorded, so reopening restores the last dragged width.
			if (panelCollectionsContainer.Width > 0) 
			{
				mnuCollectionsPanel.Checked = true;
				Globals.PreviousVsplitterPos = panelCollectionsContainer.Width;
			} 
			else 
			{
				mnuCollectionsPanel.Checked = false;
			}
		}

		private void HSplitterPM_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// The menu checks follow which of the two heights is non-zero; if both are zero, the
			// checks are left as they were.
			if (panelPhotoContainer.Height > 0 && panelThumbnailsContainer.Height > 0) 
			{
				mnuPhotoPanel.Checked = true;
				mnuThumbnailsPanel.Checked = true;
			} 
			else if (panelPhotoContainer.Height > 0 && panelThumbnailsContainer.Height == 0)
			{
				mnuPhotoPanel.Checked = true;
				mnuThumbnailsPanel.Checked = false;
			}
			else if (panelPhotoContainer.Height == 0 && panelThumbnailsContainer.Height > 0)
			{
				mnuThumbnailsPanel.Checked = true;
				mnuPhotoPanel.Checked = false;
			}
		}

		public void RotatePhotos(ICollection PMImageList, int degrees)
		{
			// A null or empty collection is a no-op.
			if (PMImageList != null && PMImageList.Count > 0)
			{
				foreach (PMImage img in PMImageList)
				{
					RotatePhoto(img,degrees);
				}
			}
		}

		void RotatePhoto(PMImage image, int degrees)
		{
			if (image != null)
			{
				PhotoInfo photo = (PhotoInfo) image.Tag;
				// Angles accumulate with a single wrap at 360. Rotating left adds 270 rather than
				// subtracting 90: 270 + 90 = 360 becomes 0, and 270 + 270 = 540 becomes 180.
				int angle = photo.Angle;
				angle += degrees;
				if (angle >= 360) angle -= 360;
				photo.Angle = angle;
				// The thumbnails are rebuilt for every rotated image, but the photo panel is
				// redrawn only when the rotated photo is the current one.
				image.CreateThumbs();
				if (Globals.CurrentPhoto == photo)
				{
					photopanel.ShowPhoto(photo);
				}	
			}
		}

		private void mnuRotateLeft_Click(object sender, System.EventArgs e)
		{
			RotatePhotos(pmControlThumbnails.SelectedImages,270);
		}

		private void mnuRotateRight_Click(object sender, System.EventArgs e)
		{
			RotatePhotos(pmControlThumbnails.SelectedImages,90);
		}

		public void ShowNextPhoto(PhotoInfo PI, bool reverse)
		{
			if (pmControlThumbnails.Count>0)
			{
				// The start is the first thumbnail matching the current photo's path, or else the
				// first image of the first group. The result is shown only in the photo panel;
				// thumbnail focus is not moved.
				PMImage pmi = null;
				PMGroup pmg = pmControlThumbnails[0];
				ArrayList pmiList;
				if (Globals.CurrentPhoto != null) 
				{
					pmiList = FindPMImage(Globals.CurrentPhoto.Path);
					if (pmiList.Count > 0) pmi = (PMImage)pmiList[0];
				}
				if (pmi == null && pmg.Count > 0) pmi = pmg[0];
				if (pmi == null) return;
				pmg = FindGroup(pmi);
				int index = pmg.IndexOf(pmi);
				if (index > -1) 
				{
					if (reverse) 
					{
						index -= 1;
						// Stepping off either end of a group moves to the neighbouring group's
						// last or first image. Example: reverse from index 0 of the first of 3
						// groups lands on the last image of the third group.
						if (index < 0) 
						{
							pmg = FindNextGroup(pmg,true);
							index = pmg.Count-1;
						}
					} 
					else 
					{
						index += 1;
						if (index >= pmg.Count) 
						{
							pmg = FindNextGroup(pmg,false);
							index = 0;
						}
					}
					pmi = pmg[index];
					photopanel.ShowPhoto((PhotoInfo) pmi.Tag);
				}
			}
		}

		public PMGroup FindGroup(PMImage image)
		{
			foreach (PMGroup group in pmControlThumbnails)
			{
				// Returns the first group containing the image, or null if none does.
				if (group.Contains(image)) return group;
			}
			return null;
		}

		public PMGroup FindNextGroup(PMGroup group, bool reverse)
		{
			if (group != null) 
			{
				// Group order wraps at both ends. Example: with 3 groups, forward from index 2
				// gives 0 and reverse from 0 gives 2. A group not in the control gives null.
				int index = pmControlThumbnails.IndexOf(group);
				if (index > -1) 
				{
					if (reverse) 
					{
						index -= 1;
						if (index < 0) 
						{
							index = pmControlThumbnails.Count-1;
						}
					} 
					else 
					{
						index += 1;
						if (index >= pmControlThumbnails.Count)
						{
							index -= pmControlThumbnails.Count;
						}
					}
					return pmControlThumbnails[index];
				}
			}
			return null;
		}

		public ArrayList FindPMImage(string path)
		{
			// The same path can appear in several groups, so every exact match is collected; no
			// match gives an empty list.
			ArrayList PMIList = new ArrayList();
			foreach (PMGroup pmg in pmControlThumbnails)
			{
				foreach (PMImage pmi in pmg)
				{
					if (pmi.Path == path) PMIList.Add(pmi);
				}
			}
			return PMIList;
		}

		private void mnuNextPhoto_Click(object sender, System.EventArgs e)
		{
			ShowNextPhoto(Globals.CurrentPhoto, false);
		}

		private void mnuPreviousPhoto_Click(object sender, System.EventArgs e)
		{
			ShowNextPhoto(Globals.CurrentPhoto, true);
		}

		private void tvCategory_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			TreeNode node = (TreeNode) e.Item;
			// The dragged tree node itself is the drag data, offered as a copy.
			this.DoDragDrop(node, DragDropEffects.Copy);
		}

		bool IsHiresPMImage(string path)
		{
			// True if any thumbnail for the path currently displays its high-resolution image.
			ArrayList pmiList = FindPMImage(path);
			foreach (PMImage pmi in pmiList)
			{
				if (pmi.HiresDisplayed) return true;
			}
			return false;
		}

		private void tvCategory_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// There are three cases. If the high-resolution photo is shown among the thumbnails,
			// the check applies only to it. Otherwise it applies to every selected image. With no
			// selection, a message is shown and the node is set back to its previous state. Each
			// added category is given the point (1,0).
			if (Globals.HiresPhoto != null && IsHiresPMImage(Globals.HiresPhoto.Path))
			{
				CategoryLabelInfo cli = (CategoryLabelInfo)e.Node.Tag;
				if (cli != null)
				{
					if (e.Node.Checked) Globals.HiresPhoto.AddCategory(cli, new PointF(1,0));
					else Globals.HiresPhoto.RemoveCategory(cli);
				}
			} else if (pmControlThumbnails.SelectedImages.Count > 0) {
				CategoryLabelInfo cli = (CategoryLabelInfo)e.Node.Tag;
				if (e.Node.Checked) 
				{
					foreach (PMImage pmi in pmControlThumbnails.SelectedImages) 
					{
						PhotoInfo photo = (PhotoInfo) pmi.Tag;
						if (photo != null && cli != null)
						{
							photo.AddCategory(cli, new PointF(1,0));
						}
					}
				}
				else 
				{
					foreach (PMImage pmi in pmControlThumbnails.SelectedImages) 
					{
						PhotoInfo photo = (PhotoInfo) pmi.Tag;
						if (photo != null && cli != null)
						{
							photo.RemoveCategory(cli);
						}
					}
				}
			} else {
				MessageBox.Show("No images are selected! Please select images to annotate.");
				tvCategory.CheckCategory((CategoryLabelInfo)e.Node.Tag, !e.Node.Checked);
			}
		}
	}
}
