/*
 * Menu, context-menu, button, drag-and-drop and panel-resize handlers that apply user commands to
 * the photo library and keep the form's controls in step with it. Most photo commands first decide
 * their targets the same way: when the highlighted image (HilitedImage) belongs to the thumbnail
 * control's selection, they act on every selected image, otherwise on the highlighted image alone.
 * Edits are written to the PhotoInfo object stored in each PMImage's Tag. Afterwards, handlers
 * that change what a search could return rebuild results through SearchAll, RefreshSearchResult or
 * the library's searchPhotoList. Library files are saved through SaveLibrary, and the NewLibrary
 * flag decides whether a save asks for a file name first.
 */
namespace NeoPhotoMesaView
{
	#region Using directives
	
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Data;
	using System.Windows.Forms;
	using System.IO;
	using System.Drawing.Imaging;
	using System.Diagnostics;
	using System.Drawing.Printing;
	
	using SharpLibrary.Collections;
	
	using Fenrofen.PhotoMesaControl;

	using NeoPhotoMesaModel;
    #endregion
    public partial class FrmPhotoMesa : System.Windows.Forms.Form
    {
        /// <summary>
        /// Sets the Favorite and Hidden menu checks for an image. If the image is part of the
        /// selection, the mark shared by the whole selection is shown. For example, two Favorite
        /// photos give Favorite, while one Favorite and one Hidden photo give Normal, which clears
        /// both checks. If the image is not selected, its own mark is shown. A null image leaves
        /// the menu unchanged.
        /// </summary>
        private void CheckPhotoMark(PMImage img)
        {
            if (img != null)
            {
                PhotoInfo photo = (PhotoInfo)img.Tag;
                if (this.pmControlThumbnails.SelectedImages.Contains(img))
                {
                    // Both flags start true and are ANDed with each photo's mark, so a single
                    // photo with a different mark makes the flag false for good. The selection
                    // contains img, so the loop always runs at least once.
                    bool allFavorite = true;
                    bool allHidden = true;
                    foreach (PMImage selected in this.pmControlThumbnails.SelectedImages)
                    {
                        PhotoInfo selectedPhoto = (PhotoInfo)selected.Tag;
                        if (selectedPhoto.PhotoMark == (int)Globals.PhotoMark.Favorite)
                        {
                            allFavorite &= true;
                            allHidden &= false;
                        }
                        else if (selectedPhoto.PhotoMark == (int)Globals.PhotoMark.Hidden)
                        {
                            allFavorite &= false;
                            allHidden &= true;
                        }
                        else
                        {
                            allFavorite &= false;
                            allHidden &= false;
                        }
                    }
                    if (allFavorite)
                    {
                        this.CheckPhotoMark((int)Globals.PhotoMark.Favorite);
                    }
                    else if (allHidden)
                    {
                        this.CheckPhotoMark((int)Globals.PhotoMark.Hidden);
                    }
                    else
                    {
                        this.CheckPhotoMark((int)Globals.PhotoMark.Normal);
                    }
                }
                else
                {
                    this.CheckPhotoMark(photo.PhotoMark);
                }
            }
        }

        /// <summary>
        /// Maps a mark value onto the two menu checks so that at most one of them is checked. A
        /// value outside the three cases leaves both checks as they were.
        /// </summary>
        private void CheckPhotoMark(int photomark)
        {
            switch (((Globals.PhotoMark)photomark))
            {
                case Globals.PhotoMark.Favorite:
                    this.menuItemFavorite.Checked = true;
                    this.menuItemHidden.Checked = false;
                    break;

                case Globals.PhotoMark.Normal:
                    this.menuItemFavorite.Checked = false;
                    this.menuItemHidden.Checked = false;
                    break;

                case Globals.PhotoMark.Hidden:
                    this.menuItemFavorite.Checked = false;
                    this.menuItemHidden.Checked = true;
                    break;
            }
        }
        /// <summary>
        /// Flips the Favorite check, then writes the new state to the target photos: Favorite when
        /// it becomes checked, Normal when it is cleared. HilitedImage must be non-null here,
        /// because its Tag is cast without a check.
        /// </summary>
        private void menuItemFavorite_Click(object sender, EventArgs e)
        {
            this.menuItemFavorite.Checked = !this.menuItemFavorite.Checked;
            if (this.menuItemFavorite.Checked)
            {
                // Favorite and Hidden exclude each other, so checking Favorite clears the Hidden
                // check.
                this.menuItemHidden.Checked = false;
                if (this.pmControlThumbnails.SelectedImages.Contains(this.HilitedImage))
                {
                    this.MarkPhotos(Globals.PhotoMark.Favorite);
                }
                else
                {
                    this.MarkPhoto((PhotoInfo)this.HilitedImage.Tag, Globals.PhotoMark.Favorite);
                }
            }
            else
            {
                if (this.pmControlThumbnails.SelectedImages.Contains(this.HilitedImage))
                {
                    this.MarkPhotos(Globals.PhotoMark.Normal);
                }
                else
                {
                    this.MarkPhoto((PhotoInfo)this.HilitedImage.Tag, Globals.PhotoMark.Normal);
                }
                // When the view shows only favorites, a photo that has just lost its Favorite mark
                // no longer belongs in the results, so the search is run again.
                if (this.windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowFavoritePhotosOnly)
                {
                    this.SearchAll(false);
                }
            }
        }

        /// <summary>
        /// Flips the Hidden check and marks the target photos Hidden or back to Normal.
        /// </summary>
        private void menuItemHidden_Click(object sender, EventArgs e)
        {
            this.menuItemHidden.Checked = !this.menuItemHidden.Checked;
            if (this.menuItemHidden.Checked)
            {
                if (this.pmControlThumbnails.SelectedImages.Contains(this.HilitedImage))
                {
                    this.MarkPhotos(Globals.PhotoMark.Hidden);
                }
                else
                {
                    this.MarkPhoto((PhotoInfo)this.HilitedImage.Tag, Globals.PhotoMark.Hidden);
                }
                // Any view option other than ShowAllPhotos may exclude hidden photos, so newly
                // hidden photos trigger a fresh search.
                if (this.windowstate.ThumbnailShowPhotosOption != (int)SearchResultTypes.ShowAllPhotos)
                {
                    this.SearchAll(false);
                }
            }
            else
            {
                if (this.pmControlThumbnails.SelectedImages.Contains(this.HilitedImage))
                {
                    this.MarkPhotos(Globals.PhotoMark.Normal);
                }
                else
                {
                    this.MarkPhoto((PhotoInfo)this.HilitedImage.Tag, Globals.PhotoMark.Normal);
                }
            }
        }
        /// <summary>
        /// Applies one mark to every selected image's photo through MarkPhoto.
        /// </summary>
        private void MarkPhotos(Globals.PhotoMark mark)
        {
            foreach (PMImage image in this.pmControlThumbnails.SelectedImages)
            {
                this.MarkPhoto((PhotoInfo)image.Tag, mark);
            }
        }

        /// <summary>
        /// Stores the enum as its integer value, which is how PhotoMark is compared everywhere in
        /// this class. A null photo is ignored.
        /// </summary>
        public void MarkPhoto(PhotoInfo photo, Globals.PhotoMark mark)
        {
            if (photo != null)
            {
                photo.PhotoMark = (int)mark;
            }
        }

        /// <summary>
        /// Toggles the Enhanced Sorting check and shows the Sort/Group By button only while the
        /// check is on.
        /// </summary>
        private void menuItemEnhancedSorting_Click(object sender, EventArgs e)
        {
            this.menuItemEnhancedSorting.Checked = !this.menuItemEnhancedSorting.Checked;
            if (this.menuItemEnhancedSorting.Checked)
            {
                this.buttonSortGroupBy.Visible = true;
            }
            else
            {
                this.buttonSortGroupBy.Visible = false;
            }
        }

        /// <summary>
        /// Asks the user to confirm, then unindexes the folders selected in the folder tree. The
        /// count in the message adds up CountFolder for each selected item. Without subfolders it
        /// is replaced by the number of selected items. For example, three selected items give "3
        /// selected folders", and one gives "1 selected folder".
        /// </summary>
        private void UnindexSelectedFolders(bool includesubfolder)
        {
            ArrayList list = new ArrayList();
            int count = 0;
            foreach (TreeListViewItem item in this.treeListViewFolder.SelectedItems)
            {
                list.Add(item.Tag);
                count += this.treeListViewFolder.CountFolder(item);
            }
            // Only the selected folders themselves are affected in this case, so the count from
            // CountFolder is discarded.
            if (!includesubfolder)
            {
                count = list.Count;
            }
            // With nothing selected, no dialog is shown. Unindexing happens only when the user
            // clicks OK.
            if (list.Count > 0)
            {
                if (MessageBox.Show(count.ToString() + ((count > 1) ? " selected folders" : " selected folder") + " will be unindexed from PhotoMesa.\r\n\r\nThis means that the folder will not be visible within PhotoMesa when 'Show Indexed Folders Only' is checked, \r\nand photos from that folder will not be found when searching. The photo and your annotations will not be deleted, \r\nand you can get them back unchecking the 'Show Indexed Folders Only' box, and re-checking the folder.", "Unindex Folder", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                {
                    this.UnindexFolders(list, includesubfolder);
                }
            }
        }

        /// <summary>
        /// Removes from the index every photo that lies in the given folders, and optionally in
        /// their subfolders. It then drops those photos from the thumbnails, from the folder tree
        /// and from the current search results, and re-runs the search. A null or empty list does
        /// nothing.
        /// </summary>
        private void UnindexFolders(ArrayList selectedfolderlist, bool includesubfolder)
        {
            if ((selectedfolderlist != null) && (selectedfolderlist.Count > 0))
            {
                // The current results are copied so that removed photos can be taken out of the
                // copy, which then becomes the new search domain.
                ArrayList searchResult = new ArrayList(this.library.searchPhotoList.SearchResult);
                ArrayList unindexed = new ArrayList();
                // Matching photos are collected first and unindexed in a second loop, so the photo
                // list is not changed while it is being enumerated.
                foreach (PhotoInfo photo in Library.photoList.GetPhotoList)
                {
                    if (photo.IsInFolder(selectedfolderlist, includesubfolder))
                    {
                        unindexed.Add(photo);
                    }
                }
                foreach (PhotoInfo photo in unindexed)
                {
                    if (photo != null)
                    {
                        Library.photoList.UnindexPhoto(photo);
                        this.pmControlThumbnails.RemoveThumb(photo.Path);
                    }
                    if (searchResult.Contains(photo))
                    {
                        searchResult.Remove(photo);
                    }
                }
                // With subfolders, every selected folder leaves the tree. Without them, only leaf
                // folders are deleted, because a folder with subfolders still holds indexed photos
                // below it.
                foreach (string folder in selectedfolderlist)
                {
                    if (includesubfolder)
                    {
                        this.treeListViewFolder.DeleteFolder(folder);
                    }
                    else if (this.treeListViewFolder.IsLeafFolder(folder))
                    {
                        this.treeListViewFolder.DeleteFolder(folder);
                    }
                }
                // The folder filter is rebuilt from whatever is still checked in the tree. The
                // search is then limited to the pruned previous results, so it cannot widen back
                // to the whole library.
                ArrayList checkedFolders = new ArrayList(this.treeListViewFolder.CheckedItems);
                this.searchQuery.UpdateFolder(checkedFolders);
                this.UpdateSearchResultPanel();
                this.library.searchPhotoList.SearchDomain = searchResult;
                this.library.searchPhotoList.Search();
                this.ShowLibraryInfo();
            }
        }

        private void menuItemUnindexFoldersAndSubfolders_Click(object sender, EventArgs e)
        {
            this.UnindexSelectedFolders(true);
        }
        /// <summary>
        /// Collects the file paths to print: every selected image when the highlighted image is
        /// selected, otherwise only the highlighted one. Nothing happens when no image is
        /// highlighted.
        /// </summary>
        private void menuItemPMImagePrint_Click(object sender, EventArgs e)
        {
            if (this.HilitedImage != null)
            {
                string[] photos;
                if (this.pmControlThumbnails.SelectedImages.Contains(this.HilitedImage))
                {
                    photos = new string[this.pmControlThumbnails.SelectedImages.Count];
                    int index = 0;
                    foreach (PMImage image in this.pmControlThumbnails.SelectedImages)
                    {
                        photos[index++] = image.Path;
                    }
                }
                else
                {
                    photos = new string[1];
                    photos[0] = this.HilitedImage.Path;
                }
                Globals.PrintPhotos(photos);
            }
        }
        /// <summary>
        /// Opens the date dialog at the mouse position and applies the chosen date to the target
        /// photos.
        /// </summary>
        private void menuItemChangeDate_Click(object sender, EventArgs e)
        {
            if (this.HilitedImage != null)
            {
                PMImage hilitedImage = this.HilitedImage;
                FrmDateTime dateTimeFrm = new FrmDateTime();
                PhotoInfo photo = (PhotoInfo)hilitedImage.Tag;
                dateTimeFrm.Location = System.Windows.Forms.Cursor.Position;
                if (this.pmControlThumbnails.SelectedImages.Contains(hilitedImage))
                {
                    // Several photos have no single date to start from, so the dialog starts at
                    // the current time. A single selected photo starts at its own date.
                    if (this.pmControlThumbnails.SelectedImages.Count > 1)
                    {
                        dateTimeFrm.CreationDate = DateTime.Now;
                    }
                    else
                    {
                        dateTimeFrm.CreationDate = photo.CreationDate;
                    }
                    if (dateTimeFrm.ShowDialog(this) == DialogResult.OK)
                    {
                        foreach (PMImage image in this.pmControlThumbnails.SelectedImages)
                        {
                            photo = (PhotoInfo)image.Tag;
                            this.UpdatePhotoDateTime(photo, dateTimeFrm.CreationDate);
                        }
                        // The search is re-run only when the user confirms, so cancelling leaves
                        // the results untouched.
                        this.RefreshSearchResult();
                    }
                }
                else
                {
                    dateTimeFrm.CreationDate = photo.CreationDate;
                    if (dateTimeFrm.ShowDialog(this) == DialogResult.OK)
                    {
                        this.UpdatePhotoDateTime(photo, dateTimeFrm.CreationDate);
                        this.RefreshSearchResult();
                    }
                }
                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // here once both branches are done with it.
                dateTimeFrm.Dispose();
            }
        }
        /// <summary>
        /// Re-runs the search with the current results as its domain. Photos are re-checked against
        /// the query after an edit, and nothing outside the current results is brought back.
        /// </summary>
        public void RefreshSearchResult()
        {
            this.library.searchPhotoList.SearchDomain = this.library.searchPhotoList.SearchResult;
            this.library.searchPhotoList.Search();
        }
        /// <summary>
        /// Moves the photo's year and month entries in the year and month lists before storing the
        /// new date. The old date must still be on the photo when it is compared, so the assignment
        /// comes last. A null photo is ignored.
        /// </summary>
        public void UpdatePhotoDateTime(PhotoInfo photo, DateTime CreationDate)
        {
            if (photo != null)
            {
                if (photo.CreationDate.Year != CreationDate.Year)
                {
                    this.listViewYear.RemoveYear(photo.CreationDate.Year);
                    this.listViewYear.AddYear(CreationDate.Year);
                }
                // Months are compared by number but stored in the month list by full name. For
                // example, moving a photo from March to July removes "March" (in the current
                // culture) and adds "July".
                if (photo.CreationDate.Month != CreationDate.Month)
                {
                    this.listViewMonth.RemoveMonth(photo.CreationDate.ToString("MMMM"));
                    this.listViewMonth.AddMonth(CreationDate.ToString("MMMM"));
                }
                photo.CreationDate = CreationDate;
            }
        }
        /// <summary>
        /// Only asks the photo panel to open or close. The menu check itself is updated by the
        /// PhotoInfoPanelOpen and PhotoInfoPanelClosed handlers below, so it also follows the panel
        /// when the panel is opened or closed some other way.
        /// </summary>
        private void menuItemPhotoInfoPanel_Click(object sender, EventArgs e)
        {
            if (this.menuItemPhotoInfoPanel.Checked)
            {
                this.photopanel.ClosePhotoInfoPanel();
            }
            else
            {
                this.photopanel.OpenPhotoInfoPanel();
            }
        }
        private void photopanel_PhotoInfoPanelClosed(object sender, EventArgs e)
        {
            if (this.menuItemPhotoInfoPanel.Checked)
            {
                this.menuItemPhotoInfoPanel.Checked = false;
            }
        }
        private void photopanel_PhotoInfoPanelOpen(object sender, EventArgs e)
        {
            if (!this.menuItemPhotoInfoPanel.Checked)
            {
                this.menuItemPhotoInfoPanel.Checked = true;
            }
        }
        /// <summary>
        /// Order matters here. Photos whose files are gone are unindexed first. Then the selected
        /// folders and their subfolders are scanned for new photos. Then selected folders left with
        /// no indexed photos are removed. A search is run only if the library reports that
        /// something changed.
        /// </summary>
        private void menuItemAddImageFromFoldersAndSubfolders_Click(object sender, EventArgs e)
        {
            this.UpdateIndexedPhotos();
            this.AddImagesFromSelectedFolders(true);
            this.UpdateSelectedIndexedFolders();
            if (this.library.LibraryInfoChanged)
            {
                this.SearchAll(false);
            }
        }
        /// <summary>
        /// Asks the folder tree for the selected folders, including subfolders when asked, and adds
        /// the photos in each folder to the library. A null list adds nothing.
        /// </summary>
        private void AddImagesFromSelectedFolders(bool subfolders)
        {
            ArrayList selectedFolders = this.treeListViewFolder.GetSelectedFolders(subfolders);
            if (selectedFolders != null)
            {
                foreach (string folder in selectedFolders)
                {
                    this.library.AddPhotosInFolder(folder);
                }
            }
        }
        /// <summary>
        /// Finds the selected folders that hold no indexed photo and removes them from the folder
        /// tree and the search query. Each photo inside the selection removes every selected folder
        /// that is a string prefix of the photo's folder. Whatever remains has no photos.
        /// </summary>
        private void UpdateSelectedIndexedFolders()
        {
            ArrayList selectedFolders = this.treeListViewFolder.GetSelectedFolders();
            foreach (PhotoInfo photo in NeoPhotoMesaModel.Library.photoList.GetPhotoList)
            {
                // Every folder has already been accounted for, so the rest of the photo list need
                // not be scanned.
                if (selectedFolders.Count <= 0)
                {
                    break;
                }
                if (photo.IsInFolder(selectedFolders, true))
                {
                    // The loop walks backwards so that RemoveAt does not shift an entry that has
                    // not been tested yet into an index that was already passed.
                    for (int i = selectedFolders.Count - 1; i >= 0; i--)
                    {
                        string folder = (string)selectedFolders[i];
                        if (photo.Folder.StartsWith(folder))
                        {
                            selectedFolders.RemoveAt(i);
                        }
                    }
                }
            }
            foreach (string folder in selectedFolders)
            {
                this.treeListViewFolder.DeleteFolder(folder);
                this.searchQuery.RemoveFolder(folder);
            }
        }
        /// <summary>
        /// Same pruning as UpdateSelectedIndexedFolders, applied to every folder key in the tree's
        /// FolderList instead of only the selected folders.
        /// </summary>
        private void UpdateIndexedFolders()
        {
            ArrayList folders = new ArrayList(this.treeListViewFolder.FolderList.Keys);
            foreach (PhotoInfo photo in NeoPhotoMesaModel.Library.photoList.GetPhotoList)
            {
                if (folders.Count <= 0)
                {
                    break;
                }
                if (photo.IsInFolder(folders, true))
                {
                    for (int i = folders.Count - 1; i >= 0; i--)
                    {
                        string folder = (string)folders[i];
                        if (photo.Folder.StartsWith(folder))
                        {
                            folders.RemoveAt(i);
                        }
                    }
                }
            }
            foreach (string folder in folders)
            {
                this.treeListViewFolder.DeleteFolder(folder);
                this.searchQuery.RemoveFolder(folder);
            }
        }
        /// <summary>
        /// Unindexes every photo whose file no longer exists on disk. The two passes keep the photo
        /// list unchanged while it is enumerated.
        /// </summary>
        private void UpdateIndexedPhotos()
        {
            ArrayList missing = new ArrayList();
            foreach (PhotoInfo photo in NeoPhotoMesaModel.Library.photoList.GetPhotoList)
            {
                if (!File.Exists(photo.Path))
                {
                    missing.Add(photo);
                }
            }
            foreach (PhotoInfo photo in missing)
            {
                NeoPhotoMesaModel.Library.photoList.UnindexPhoto(photo);
            }
        }
        /// <summary>
        /// Shared click handler for the four "Show ... Photos" items, which behave like radio
        /// buttons. Clicking the item that is already checked does nothing. Otherwise the item
        /// becomes the only checked one, its option is stored in windowstate and passed to the
        /// search, and SearchAll(true) runs.
        /// </summary>
        private void menuItemShowPhotos_Click(object sender, EventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            if (!item.Checked)
            {
                this.menuItemShowAllPhotos.Checked = false;
                this.menuItemShowUnhiddenPhotos.Checked = false;
                this.menuItemShowRepresentativePhotos.Checked = false;
                this.menuItemShowFavoritePhotosOnly.Checked = false;
                item.Checked = true;
                if (item == this.menuItemShowAllPhotos)
                {
                    this.windowstate.ThumbnailShowPhotosOption = (int)SearchResultTypes.ShowAllPhotos;
                }
                else if (item == this.menuItemShowUnhiddenPhotos)
                {
                    this.windowstate.ThumbnailShowPhotosOption = (int)SearchResultTypes.ShowUnhiddenPhotos;
                }
                else if (item == this.menuItemShowRepresentativePhotos)
                {
                    this.windowstate.ThumbnailShowPhotosOption = (int)SearchResultTypes.ShowRepresentativePhotos;
                }
                else if (item == this.menuItemShowFavoritePhotosOnly)
                {
                    this.windowstate.ThumbnailShowPhotosOption = (int)SearchResultTypes.ShowFavoritePhotosOnly;
                }
                this.library.searchPhotoList.SearchResultType = (SearchResultTypes)this.windowstate.ThumbnailShowPhotosOption;
                this.SearchAll(true);
            }
        }
        private void menuItemMoveCategoryTo_Click(object sender, EventArgs e)
        {
            this.MoveCategory();
        }
        /// <summary>
        /// Shows the category dialog at the top-left corner of the category tree, on screen, with
        /// the selected node as the category being moved. On OK with a destination, it moves the
        /// node, rebuilds the category list view from the tree and searches again. Without a
        /// selected node it does nothing.
        /// </summary>
        private void MoveCategory()
        {
            if (this.tvCategory.SelectedNode != null)
            {
                TreeNode node = this.tvCategory.SelectedNode;
                FrmCategory category = new FrmCategory();
                if (node != null)
                {
                    category.Location = this.tvCategory.PointToScreen(new Point(0, 0));
                    category.InitializeCategoryTree(this.tvCategory.Nodes);
                    category.MovingCategory = node.Text;
                    if (category.ShowDialog(this) == DialogResult.OK)
                    {
                        CategoryLabelInfo dest = category.DestCLI;
                        if (dest != null)
                        {
                            this.tvCategory.MoveCategoryTo(node, dest);
                            this.treeListViewCategory.Initialize(this.tvCategory);
                            this.SearchAll(false);
                        }
                    }
                    // Disposed here because forms shown with ShowDialog are not disposed when they
                    // close.
                    category.Dispose();
                }
                else
                {
                    MessageBox.Show("Select a category to move first !");
                }
            }
        }
        /// <summary>
        /// Keeps the four buttons in Panel1 sized to fit. Below 20 pixels they collapse to zero
        /// width. Below 220 they share the width minus 20 in halves, so 120 gives (120 - 20) / 2 =
        /// 50 each. From 220 up they stay at 110.
        /// </summary>
        private void Panel1_Resize(object sender, EventArgs e)
        {
            if (this.Panel1.Width < 20)
            {
                this.btnDeleteName.Width = 0;
                this.btnEditName.Width = 0;
                this.btnNewCategory.Width = 0;
                this.btnNewNode.Width = 0;
            }
            else if (this.Panel1.Width < 220)
            {
                this.btnDeleteName.Width = (this.Panel1.Width - 20) / 2;
                this.btnEditName.Width = this.btnDeleteName.Width;
                this.btnNewCategory.Width = this.btnDeleteName.Width;
                this.btnNewNode.Width = this.btnDeleteName.Width;
            }
            else
            {
                this.btnDeleteName.Width = 110;
                this.btnEditName.Width = 110;
                this.btnNewCategory.Width = 110;
                this.btnNewNode.Width = 110;
            }
        }
        /// <summary>
        /// Sizes the name controls in Panel2. Below 100 pixels they collapse. Below 400 all three
        /// get a third of the width minus 100, so 250 gives 50 each. From 400 up the button is 100
        /// and each text box gets half of the width minus 200, so 500 gives 150.
        /// </summary>
        private void Panel2_Resize(object sender, EventArgs e)
        {
            if (this.Panel2.Width < 100)
            {
                this.btnCreateName.Width = 0;
                this.txtFirst.Width = 0;
                this.txtLast.Width = 0;
            }
            else if (this.Panel2.Width < 400)
            {
                this.btnCreateName.Width = (this.Panel2.Width - 100) / 3;
                this.txtFirst.Width = this.btnCreateName.Width;
                this.txtLast.Width = this.btnCreateName.Width;
            }
            else
            {
                this.btnCreateName.Width = 100;
                this.txtFirst.Width = (this.Panel2.Width - 200) / 2;
                this.txtLast.Width = this.txtFirst.Width;
            }
        }
        /// <summary>
        /// Sizes Panel3's two buttons and two labels. Below 330 pixels the buttons get a third of
        /// the width minus 50, with integer division, so 180 gives 130 / 3 = 43. From 330 up the
        /// buttons are 100 and each label gets half of the width minus 310, so 410 gives 50.
        /// </summary>
        private void Panel3_Resize(object sender, EventArgs e)
        {
            // Below 30 pixels the buttons collapse, while the labels stay 10 pixels wide.
            if (this.Panel3.Width < 30)
            {
                this.btnCategoryEdit.Width = 0;
                this.btnCategoryDelete.Width = 0;
                this.label4.Width = 10;
                this.label5.Width = 10;
            }
            else if (this.Panel3.Width < 330)
            {
                this.btnCategoryEdit.Width = (this.Panel3.Width - 50) / 3;
                this.btnCategoryDelete.Width = this.btnCategoryEdit.Width;
                this.label4.Width = 10;
                this.label5.Width = 10;
            }
            else
            {
                this.btnCategoryEdit.Width = 100;
                this.btnCategoryDelete.Width = 100;
                this.label4.Width = (this.Panel3.Width - 310) / 2;
                this.label5.Width = this.label4.Width;
            }
        }
        private void menuOpenFolder_Click(object sender, EventArgs e)
        {
            this.OpenFolderBrowser();
        }
        /// <summary>
        /// Replaces the library's selected-folder set with the folder the user picks and the
        /// folders that Globals.GetFolderList returns for it. The photos in each of those folders
        /// are added to the library, and the folder search is then run from a reset state.
        /// </summary>
        private void OpenFolderBrowser()
        {
            if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                this.library.folderList.ClearSelectedFolder();
                foreach (string folder in Globals.GetFolderList(this.folderBrowserDialog1.SelectedPath))
                {
                    this.library.AddPhotosInFolder(folder);
                    this.library.folderList.AddSelectedFolder(folder);
                }
                // Lets pending window messages be processed after the folders are added, before
                // the search starts.
                Application.DoEvents();
                this.ResetSearch();
                this.SearchFolders();
                // Refreshes the check marks of whichever folder view is active: the indexed-only
                // tree or the explorer tree.
                if (this.checkShowIndexedFolders.Checked)
                {
                    this.RefreshCheckStateOfIndexedFolderOnly();
                }
                else
                {
                    this.RefreshCheckStateOfExplorerTree();
                }
            }
        }
        private void btnMove_Click(object sender, EventArgs e)
        {
            this.MoveCategory();
        }
        private void collapsiblePanelFolder_Resize(object sender, EventArgs e)
        {
            this.UpdateSearchResultPanel();
        }
        /// <summary>
        /// Stores the image event under the mouse, but only when it differs from the stored one.
        /// </summary>
        private void pmControlThumbnails_MouseMove(object sender, ImageEventArgs e)
        {
            if (this.MouseOverPMImage != e)
            {
                this.MouseOverPMImage = e;
            }
        }
        /// <summary>
        /// A deleted label on a thumbnail can stand for a person, a category or both. Each kind is
        /// looked up on the photo and removed if found. Images or photos that are null are ignored.
        /// </summary>
        private void imgThumb_LabelDeleted(object sender, PMImage.LabelPositionEventArgs e)
        {
            PMImage image = (PMImage)sender;
            if (image != null)
            {
                PhotoInfo photo = (PhotoInfo)image.Tag;
                if (photo != null)
                {
                    PersonLabelInfoWrapper personWrapper = photo.ContainsPerson(e.Label);
                    if (personWrapper != null)
                    {
                        photo.RemovePerson(personWrapper.PLI);
                    }
                    CategoryLabelInfoWrapper categoryWrapper = photo.ContainsCategory(e.Label, false);
                    if (categoryWrapper != null)
                    {
                        photo.RemoveCategory(categoryWrapper.CLI);
                    }
                }
            }
        }
        private void mnuSaveLibraryAs_Click(object sender, EventArgs e)
        {
            this.SaveLibraryAs();
        }
        /// <summary>
        /// After a successful Save As the library is no longer new, so the Save menu later writes
        /// to LibraryName without asking for a file.
        /// </summary>
        private void SaveLibraryAs()
        {
            if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.SaveLibrary(this.saveFileDialog1.FileName, true);
                this.NewLibrary = false;
            }
            // A new library whose Save As is cancelled is saved in the file it was given when it
            // was made, so New Library, Open Library and Exit lose none of its work.
            else if (this.NewLibrary)
            {
                this.SaveLibrary(this.LibraryName, false);
            }
        }
        /// <summary>
        /// Saves the current library first, asking for a name when it has never been saved. It then
        /// clears the form, saves the empty library straight away under a newly generated name, and
        /// marks it as new so that the next Save asks for a file name.
        /// </summary>
        private void mnuNewLibrary_Click(object sender, EventArgs e)
        {
            if (this.NewLibrary)
            {
                this.SaveLibraryAs();
            }
            else
            {
                this.SaveLibrary(this.LibraryName, false);
            }
            this.ClearAll();
            this.SaveLibrary(Globals.GetNewLibraryName(), false);
            this.NewLibrary = true;
        }
        private void library_LibraryChanged(object sender, EventArgs e)
        {
            this.UpdateLibraryInfo();
        }
        /// <summary>
        /// Switches between the first two tabs. Any tab other than the first leads back to the
        /// first.
        /// </summary>
        private void menuItemFinalPanel_Click(object sender, EventArgs e)
        {
            if (this.tabControlLV.SelectedIndex == 0)
            {
                this.tabControlLV.SelectedIndex = 1;
            }
            else
            {
                this.tabControlLV.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Toggles between zoom and scroll mode by checking the radio button that is not checked.
        /// </summary>
        private void menuItemZoomMode_Click(object sender, EventArgs e)
        {
            if (this.radioZoom.Checked)
            {
                this.radioScroll.Checked = true;
            }
            else
            {
                this.radioZoom.Checked = true;
            }
        }
        /// <summary>
        /// A library that has never been named goes through Save As. Any other library is saved to
        /// its current name.
        /// </summary>
        private void mnuSaveLibrary_Click(object sender, EventArgs e)
        {
            if (this.NewLibrary)
            {
                this.SaveLibraryAs();
            }
            else
            {
                this.SaveLibrary(this.LibraryName, false);
            }
        }
        /// <summary>
        /// Applies a dropped person or category to photos. When the drop lands on a selected image,
        /// every selected photo gets it. Otherwise only the photo under the drop does.
        /// </summary>
        private void imgThumb_DragDrop(object sender, DragImageEventArgs e)
        {
            PMImage image = (PMImage)sender;
            // A person drag carries the text "Person", and the people come from the selected items
            // in lstPeople. A category drag carries the TreeNode itself.
            if (image.Selected)
            {
                if (e.Data.GetDataPresent(DataFormats.Text, true))
                {
                    if (((string)e.Data.GetData(DataFormats.Text)) == "Person")
                    {
                        foreach (PMImage selected in this.pmControlThumbnails.SelectedImages)
                        {
                            PhotoInfo photo = (PhotoInfo)selected.Tag;
                            if (photo != null)
                            {
                                foreach (ListViewItem item in this.lstPeople.SelectedItems)
                                {
                                    PersonLabelInfo pli = (PersonLabelInfo)item.Tag;
                                    // With several photos the person is added at a fixed point.
                                    // With a single photo it is placed at the drop position inside
                                    // the image.
                                    if (this.pmControlThumbnails.SelectedImages.Count > 1)
                                    {
                                        photo.AddPerson(pli, new PointF(0f, 0f));
                                    }
                                    else
                                    {
                                        photo.LocatePerson(pli, e.ImageX, e.ImageY);
                                    }
                                }
                                // The photo on display in the photo panel is shown again. For the
                                // focused thumbnail, the people and category checks are refreshed
                                // instead.
                                if (Globals.CurrentPhoto == photo)
                                {
                                    this.photopanel.ShowPhoto(photo);
                                }
                                else if (selected == this.pmControlThumbnails.FocusImage)
                                {
                                    this.ChecklstPeople(photo);
                                    this.ChecktvCategory(photo);
                                }
                            }
                        }
                    }
                }
                else if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
                {
                    // The dragged node is read again for each selected photo. A null node adds
                    // nothing, but the views are still refreshed.
                    foreach (PMImage selected in this.pmControlThumbnails.SelectedImages)
                    {
                        PhotoInfo photo = (PhotoInfo)selected.Tag;
                        if (photo != null)
                        {
                            TreeNode node = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
                            if (node != null)
                            {
                                CategoryLabelInfo cli = (CategoryLabelInfo)node.Tag;
                                // Several photos get the category at a fixed point. A single photo
                                // gets it at the drop position.
                                if (this.pmControlThumbnails.SelectedImages.Count > 1)
                                {
                                    photo.AddCategory(cli, new PointF(1f, 0f));
                                }
                                else
                                {
                                    photo.LocateCategory(cli, e.ImageX, e.ImageY);
                                }
                            }
                            if (Globals.CurrentPhoto == photo)
                            {
                                this.photopanel.ShowPhoto(photo);
                            }
                            else if (selected == this.pmControlThumbnails.FocusImage)
                            {
                                this.ChecklstPeople(photo);
                                this.ChecktvCategory(photo);
                            }
                        }
                    }
                }
            }
            else if (e.Data.GetDataPresent(DataFormats.Text, true))
            {
                if (((string)e.Data.GetData(DataFormats.Text)) == "Person")
                {
                    PhotoInfo photo = (PhotoInfo)image.Tag;
                    if (photo != null)
                    {
                        foreach (ListViewItem item in this.lstPeople.SelectedItems)
                        {
                            PersonLabelInfo pli = (PersonLabelInfo)item.Tag;
                            photo.LocatePerson(pli, e.ImageX, e.ImageY);
                        }
                        if (Globals.CurrentPhoto == photo)
                        {
                            this.photopanel.ShowPhoto(photo);
                            return;
                        }
                        this.ChecklstPeople(photo);
                        this.ChecktvCategory(photo);
                        return;
                    }
                }
            }
            else if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
            {
                PhotoInfo photo = (PhotoInfo)image.Tag;
                if (photo != null)
                {
                    TreeNode node = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
                    if (node != null)
                    {
                        CategoryLabelInfo cli = (CategoryLabelInfo)node.Tag;
                        photo.LocateCategory(cli, e.ImageX, e.ImageY);
                    }
                    if (Globals.CurrentPhoto == photo)
                    {
                        this.photopanel.ShowPhoto(photo);
                    }
                    else
                    {
                        this.ChecklstPeople(photo);
                        this.ChecktvCategory(photo);
                    }
                }
            }
        }
        /// <summary>
        /// Opens the table of contents of the help file "PhotoMesa Help.chm", resolved as a
        /// relative path.
        /// </summary>
        private void menuItemHelp_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(this, "PhotoMesa Help.chm", HelpNavigator.TableOfContents);
        }
        /// <summary>
        /// Clears every folder check in both folder views, removes the folder filter from the query
        /// by passing null, and searches again.
        /// </summary>
        private void btnClearFolder_Click(object sender, EventArgs e)
        {
            this.treeListViewFolder.UnCheck();
            this.explorerTreeFolder.UnCheckFolders();
            this.searchQuery.UpdateFolder(null);
            this.SearchAll(false);
        }
        /// <summary>
        /// Exports the thumbnail control's contents and then starts a process on the exported
        /// index.html in Globals.WebExportDirectory.
        /// </summary>
        private void mnuExportWeb_Click(object sender, EventArgs e)
        {
            WebExport.Export(this.pmControlThumbnails);
            Process process = new Process();
            process.StartInfo.FileName = Globals.WebExportDirectory + @"\index.html";
            process.Start();
        }
        private void pmControlThumbnails_ImageHover(object sender, ImageEventArgs e)
        {
        }
        /// <summary>
        /// Moves the thumbnail view back to its home position and gives it focus so that it
        /// receives keyboard input.
        /// </summary>
        private void btnHome_Click(object sender, EventArgs e)
        {
            if (this.pmControlThumbnails != null)
            {
                this.pmControlThumbnails.GoHome();
                this.pmControlThumbnails.Focus();
            }
        }
        private void menuItemEditUnselectAll_Click(object sender, EventArgs e)
        {
            this.pmControlThumbnails.UnselectAllImages();
        }
        private void mnuView_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Shows the highlighted image's file in Windows Explorer.
        /// </summary>
        private void menuItemPMImageLocateOnDisk_Click(object sender, EventArgs e)
        {
            if (this.HilitedImage != null)
            {
                this.LocateOnDisk(this.HilitedImage.Path);
            }
        }
        /// <summary>
        /// Starts Explorer with the /e,/select switches so the file is selected in its folder. The
        /// path is quoted so that spaces survive. Nothing happens when the file does not exist.
        /// </summary>
        public void LocateOnDisk(string path)
        {
            if (File.Exists(path))
            {
                Process.Start("explorer.exe", "/e,/select,\"" + path + "\"");
            }
        }
        /// <summary>
        /// Uses the first selected image only, and does nothing with an empty selection.
        /// </summary>
        private void menuItemEditLocateOnDIsk_Click(object sender, EventArgs e)
        {
            if (this.pmControlThumbnails.SelectedImages.Count > 0)
            {
                PMImage image = this.pmControlThumbnails.SelectedImages[0];
                this.LocateOnDisk(image.Path);
            }
        }
        /// <summary>
        /// Records the opened image in edittedimage before opening its file.
        /// </summary>
        private void menuItemPMImageOpenFile_Click(object sender, EventArgs e)
        {
            if (this.HilitedImage != null)
            {
                this.edittedimage = this.HilitedImage;
                this.OpenImage(this.edittedimage.Path);
            }
        }
        /// <summary>
        /// Opens the file with the program associated with its type. A path that does not exist is
        /// ignored.
        /// </summary>
        public void OpenImage(string path)
        {
            if (File.Exists(path))
            {
                // High-resolution images are unloaded before the file is handed to its associated
                // program. Exited is raised through process_Exited when that process ends.
                this.pmControlThumbnails.UnloadHiresImages();
                Process process = new Process();
                process.EnableRaisingEvents = true;
                process.Exited += new EventHandler(this.process_Exited);
                process.StartInfo.FileName = path;
                process.Start();
            }
        }
        
    }
}
