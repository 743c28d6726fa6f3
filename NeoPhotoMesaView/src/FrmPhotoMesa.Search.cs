/*
 * Runs the photo search and keeps the thumbnail view in line with each photo's data and the
 * window's display settings. Checking an item in the people, folder, category, year or month lists
 * rebuilds that list's checked set, stores it in searchQuery and calls SearchAll. SearchAll passes
 * every facet plus the search-box words to library.searchPhotoList, searching over the whole photo
 * list, then rewrites each collapsible panel title to show the active filter. Thumbnail mouse
 * handlers set HilitedImage, which the context-menu delete and rotate items read to pick their
 * targets. The UpdateThumbnail family copies PhotoInfo data onto PMImage display properties, gated
 * by the windowstate options.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Atalasoft.Imaging;
using Atalasoft.Imaging.Codec.Pdf;
using SharpLibrary.WinControls;
using Fenrofen.PhotoMesaControl;
using NeoPhotoMesaModel;

namespace NeoPhotoMesaView
{
    public partial class FrmPhotoMesa : System.Windows.Forms.Form
    {
        #region Event Handler

        #region Search Panel Event Handler

        /// <summary>
        /// Filters the search by people. ItemCheck is raised before the item's checked state
        /// changes, so CheckedItems still holds the old set; the handler adds or removes the item
        /// by hand to get the set as it will be after the click. Clicks more than 30 pixels from
        /// the list's left edge are undone, so only the checkbox column toggles a person.
        /// </summary>
        private void lstSearchPeople_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // Cursor.Position is in screen coordinates; converting it to list coordinates lets X
            // be compared with the checkbox column width.
            Point pt = this.lstSearchPeople.PointToClient(Cursor.Position);

            if (pt.X >= 0 && pt.X <= 30)
            {
                ListViewItem item = lstSearchPeople.Items[e.Index];
                ArrayList searchlist = new ArrayList(lstSearchPeople.GetCheckedItems());

                if (e.NewValue == CheckState.Checked)
                {
                    searchlist.Add(item);
                }
                else if (e.NewValue == CheckState.Unchecked)
                {
                    searchlist.Remove(item);
                }

                this.searchQuery.UpdatePeople(searchlist);
                this.SearchAll(false);
            }
            else
            {
                // Setting NewValue back to CurrentValue cancels the pending check change.
                e.NewValue = e.CurrentValue;
            }
        }

        /// <summary>
        /// Tags or untags a person on photos rather than searching. The Checked value read here is
        /// the state before the click, so an unchecked item means the user is adding the person.
        /// When the high-resolution photo shown is a PhotoMesa image, only that photo is changed;
        /// otherwise every selected thumbnail is changed.
        /// </summary>
        private void lstPeople_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            Point pt = this.lstPeople.PointToClient(Cursor.Position);

            if (pt.X >= 0 && pt.X <= 30)
            {
                if (Globals.HiresPhoto != null && IsHiresPMImage(Globals.HiresPhoto.Path))   // Hires Photo Perspective
                {
                    // The item's Tag holds the PersonLabelInfo; a null tag leaves the photo
                    // untouched but the check change still goes through.
                    PersonLabelInfo PLI = (PersonLabelInfo)this.lstPeople.Items[e.Index].Tag;
                    if (PLI != null)
                    {
                        if (this.lstPeople.Items[e.Index].Checked == false)
                            Globals.HiresPhoto.AddPerson(PLI, new PointF(0, 0));
                        else
                            Globals.HiresPhoto.RemovePerson(PLI);
                    }
                }
                else   // PMControl Photo Perspective
                {
                    // With no thumbnail selected there is nothing to annotate, so the user is told
                    // and the check change is reverted.
                    if (this.pmControlThumbnails.SelectedImages.Count > 0)
                    {
                        PersonLabelInfo PLI = (PersonLabelInfo)this.lstPeople.Items[e.Index].Tag;

                        if (this.lstPeople.Items[e.Index].Checked == false)
                        {
                            foreach (PMImage pmImage in this.pmControlThumbnails.SelectedImages)
                            {
                                PhotoInfo photo = (PhotoInfo)pmImage.Tag;
                                // Thumbnails without a PhotoInfo in their Tag are skipped.
                                if (photo != null && PLI != null)
                                    photo.AddPerson(PLI, new PointF(0, 0));
                            }
                        }
                        else
                        {
                            foreach (PMImage pmImage in this.pmControlThumbnails.SelectedImages)
                            {
                                PhotoInfo photo = (PhotoInfo)pmImage.Tag;
                                if (photo != null && PLI != null)
                                    photo.RemovePerson(PLI);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("No images are selected! Please select images to annotate.");
                        e.NewValue = e.CurrentValue;
                    }
                }
            }
            else
            {
                e.NewValue = e.CurrentValue;
            }
        }

        /// <summary>
        /// Filters the search by folder. Unlike the people, month and year lists, there is no
        /// checkbox-column test here, so any check change counts.
        /// </summary>
        private void treeListViewFolder_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            TreeListViewItem tlvi = treeListViewFolder.GetTreeListViewItemFromIndex(e.Index);

            // With the subfolders option on, the whole subtree below the item gets the same state
            // before the checked set is read.
            if (tlvi != null && checkBoxSubfolders.Checked)
                CheckChildListViewFolder(tlvi, e.NewValue);

            // CheckedItems still reflects the state before this click, so the clicked item is
            // added or removed by hand below.
            ArrayList searchlist = new ArrayList(treeListViewFolder.CheckedItems);

            if (e.NewValue == CheckState.Checked)
            {
                searchlist.Add(tlvi);
            }
            else if (e.NewValue == CheckState.Unchecked)
            {
                searchlist.Remove(tlvi);
            }

            // Each checked folder's Tag is its path string; its photos are added to the library
            // before the folder filter is applied.
            foreach (TreeListViewItem item in searchlist)
            {
                string folder = (string)item.Tag;
                library.AddPhotosInFolder(folder);
            }
            this.searchQuery.UpdateFolder(searchlist);
            this.SearchAll(false);
        }
        /// <summary>
        /// Recursively sets every descendant of tlvi to the given state, depth first. Checking also
        /// expands each node it visits; unchecking leaves nodes as they are. Indeterminate states
        /// do nothing.
        /// </summary>
        void CheckChildListViewFolder(TreeListViewItem tlvi, CheckState state)
        {
            if (tlvi != null)
            {
                if (state == CheckState.Checked)
                {
                    tlvi.Expand();
                    foreach (TreeListViewItem item in tlvi.Items)
                    {
                        this.treeListViewFolder.Check(item, true);
                        CheckChildListViewFolder(item, state);
                    }
                }
                else if (state == CheckState.Unchecked)
                {
                    foreach (TreeListViewItem item in tlvi.Items)
                    {
                        this.treeListViewFolder.Check(item, false);
                        CheckChildListViewFolder(item, state);
                    }
                }
            }
        }

        /// <summary>
        /// Filters the search by category. Children always follow the parent's new state here;
        /// there is no option to turn this off and no checkbox-column test.
        /// </summary>
        private void treeListViewCategory_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            TreeListViewItem tlvi = this.treeListViewCategory.GetTreeListViewItemFromIndex(e.Index);

            CheckChildListViewCategory(tlvi, e.NewValue);

            ArrayList searchlist = new ArrayList(this.treeListViewCategory.CheckedItems);

            if (e.NewValue == CheckState.Checked)
            {
                searchlist.Add(tlvi);
            }
            else if (e.NewValue == CheckState.Unchecked)
            {
                searchlist.Remove(tlvi);
            }

            this.searchQuery.UpdateCategory(searchlist);
            this.SearchAll(false);
        }
        /// <summary>
        /// Same recursive cascade as the folder version, but it never expands nodes.
        /// </summary>
        void CheckChildListViewCategory(TreeListViewItem tlvi, CheckState state)
        {
            if (tlvi != null)
            {
                if (state == CheckState.Checked)
                {
                    foreach (TreeListViewItem item in tlvi.Items)
                    {
                        this.treeListViewCategory.Check(item, true);
                        CheckChildListViewCategory(item, state);
                    }
                }
                else if (state == CheckState.Unchecked)
                {
                    foreach (TreeListViewItem item in tlvi.Items)
                    {
                        this.treeListViewCategory.Check(item, false);
                        CheckChildListViewCategory(item, state);
                    }
                }
            }
        }

        /// <summary>
        /// Filters the search by month, with the same 30-pixel checkbox-column test and
        /// hand-adjusted checked set as the people list.
        /// </summary>
        private void listViewMonth_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            Point pt = this.listViewMonth.PointToClient(Cursor.Position);

            if (pt.X >= 0 && pt.X <= 30)
            {
                ListViewItem item = listViewMonth.Items[e.Index];
                ArrayList searchlist = new ArrayList(listViewMonth.CheckedItems);

                if (e.NewValue == CheckState.Checked)
                {
                    searchlist.Add(item);
                }
                else if (e.NewValue == CheckState.Unchecked)
                {
                    searchlist.Remove(item);
                }

                this.searchQuery.UpdateMonth(searchlist);
                this.SearchAll(false);
            }
            else
            {
                e.NewValue = e.CurrentValue;
            }
        }

        /// <summary>
        /// Filters the search by year, following the same pattern as the month list.
        /// </summary>
        private void listViewYear_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            Point pt = this.listViewYear.PointToClient(Cursor.Position);
            if (pt.X >= 0 && pt.X <= 30)
            {
                ListViewItem item = listViewYear.Items[e.Index];
                ArrayList searchlist = new ArrayList(listViewYear.CheckedItems);

                if (e.NewValue == CheckState.Checked)
                {
                    searchlist.Add(item);
                }
                else if (e.NewValue == CheckState.Unchecked)
                {
                    searchlist.Remove(item);
                }

                searchQuery.UpdateYear(searchlist);
                this.SearchAll(false);
            }
            else
            {
                e.NewValue = e.CurrentValue;
            }
        }

        /// <summary>
        /// Runs a search with every current facet and shows the result in the panel titles. The
        /// manualmode argument is only stored in a field for other code to read. The AND/OR menu
        /// checks decide whether people and categories must all match or any may match; folders,
        /// years and months are passed without such a flag.
        /// </summary>
        public void SearchAll(bool manualmode)
        {
            this.manualmode = manualmode;
            this.Cursor = Cursors.WaitCursor;

            // create search paramenters here...
            searchQuery.SearchText = GetSearchText();

            // The search always covers the full photo list, so each call starts over rather than
            // narrowing the previous result.
            this.library.searchPhotoList.SearchDomain = Library.photoList.GetPhotoList;
            library.searchPhotoList.Search(true,
                                           searchQuery.SearchText,
                                           searchQuery.SearchFolder,
                                           searchQuery.SearchPeople, this.menuItemDefaultPeopleSearchAnd.Checked,
                                           searchQuery.SearchCategory, this.menuItemDefaultCategorySearchAnd.Checked,
                                           searchQuery.SearchYear, searchQuery.SearchMonth);

            // Titles are refreshed after the search so they match the searchQuery just used.
            UpdateSearchResultPanel();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Builds each panel title from searchQuery. A null facet means no filter and shows the
        /// plain name; otherwise the values are joined. For example, folders C:\A\Trip and
        /// C:\B\Home give "Folders (Trip OR Home)". The separator is appended after every value,
        /// and the trailing one is cut off: 4 characters for " OR ", 5 for " AND ".
        /// </summary>
        private void UpdateSearchResultPanel()
        {
            // Update search 
            if (searchQuery.SearchFolder == null)
            {
                this.collapsiblePanelFolder.TitleText = AdjustString("Folders");
            }
            else
            {
                string content = "";
                foreach (string folder in searchQuery.SearchFolder)
                {
                    // Only the last path part is shown, for example C:\Photos\Trip or /photos/Trip becomes Trip.
                    content += folder.Substring(folder.LastIndexOfAny(new char[] { '\\', '/' }) + 1) + " OR ";
                }
                this.collapsiblePanelFolder.TitleText = AdjustString("Folders (" + content.Substring(0, content.Length - 4) + ")");
            }            

            if (searchQuery.SearchPeople == null)
            {
                this.collapsiblePanelPeople.TitleText = AdjustString("People");
            }
            else
            {
                string content = "";
                // People are shown by first name, joined by AND or OR to match the people search
                // mode chosen in the menu.
                if (this.menuItemDefaultPeopleSearchAnd.Checked == true)
                {
                    foreach (PersonLabelInfo PLI in searchQuery.SearchPeople)
                    {
                        content += PLI.FirstName + " AND ";
                    }
                    this.collapsiblePanelPeople.TitleText = AdjustString("People (" + content.Substring(0, content.Length - 5) + ")");
                }
                else
                {
                    foreach (PersonLabelInfo PLI in searchQuery.SearchPeople)
                    {
                        content += PLI.FirstName + " OR ";
                    }
                    this.collapsiblePanelPeople.TitleText = AdjustString("People (" + content.Substring(0, content.Length - 4) + ")");
                }
            }

            if (searchQuery.SearchCategory == null) 
            {                
                this.collapsiblePanelCategories.TitleText = AdjustString("Categories");
            }
            else
            {
                string content = "";
                // A category with an empty Value is shown by its Category name; otherwise only the
                // text after the last backslash in Value is shown, so "Places\Paris" shows as
                // "Paris".
                if (this.menuItemDefaultCategorySearchAnd.Checked == true)
                {
                    foreach (CategoryLabelInfo CLI in searchQuery.SearchCategory)
                    {
                        content += (CLI.Value == "" ? CLI.Category : CLI.Value.Substring(CLI.Value.LastIndexOf("\\") + 1)) + " AND ";
                    }
                    this.collapsiblePanelCategories.TitleText = AdjustString("Categories (" + content.Substring(0, content.Length - 5) + ")");
                }
                else
                {
                    foreach (CategoryLabelInfo CLI in searchQuery.SearchCategory)
                    {
                        content += (CLI.Value == "" ? CLI.Category : CLI.Value.Substring(CLI.Value.LastIndexOf("\\") + 1)) + " OR ";
                    }
                    this.collapsiblePanelCategories.TitleText = AdjustString("Categories (" + content.Substring(0, content.Length - 4) + ")");
                }
            }

            if (searchQuery.SearchYear == null)
            {                
                this.collapsiblePanelYear.TitleText = AdjustString("Years");
            }
            else
            {
                string content = "";
                // Years are ints and are formatted with ToString; months are already strings.
                foreach (int year in searchQuery.SearchYear)
                {
                    content += year.ToString() + " OR ";
                }
                this.collapsiblePanelYear.TitleText = AdjustString("Years (" + content.Substring(0, content.Length - 4) + ")");
            }

            if (searchQuery.SearchMonth == null)
            {
                this.collapsiblePanelMonth.TitleText = AdjustString("Months");
            }
            else
            {
                string content = "";
                foreach (string month in searchQuery.SearchMonth)
                {
                    content += month + " OR ";
                }
                this.collapsiblePanelMonth.TitleText = AdjustString("Months (" + content.Substring(0, content.Length - 4) + ")");
            }
        }

        /// <summary>
        /// Shortens a title to fit the panel. Text is measured in the collections label font and
        /// compared with the folder panel's width minus 100 pixels, and that width is used for
        /// every panel. For example, with a 300-pixel panel and a 60-character title measuring 400
        /// pixels, the ratio is 200/400 = 0.5 and 0.5 × 0.9 × 60 = 27 characters are kept, then
        /// "..." is added. A panel 100 pixels wide or less shows only "...".
        /// </summary>
        private string AdjustString(string content)
        {
            Graphics graphics = this.CreateGraphics();
            SizeF textSize = graphics.MeasureString(content, this.lblCollectionsPanel.Font);

            string result;
            if (this.collapsiblePanelFolder.Width > 100)
            {
                if (textSize.Width > this.collapsiblePanelFolder.Width - 100)
                {
                    float ratio = (float)(this.collapsiblePanelFolder.Width - 100) / textSize.Width;
                    // The 0.9 factor keeps a margin, because character count only roughly tracks
                    // pixel width.
                    int length = Convert.ToInt32(ratio * 0.9 * content.Length);
                    result = content.Substring(0, length) + "...";
                }
                else
                    result = content;
            }
            else
                result = "...";

            // The Graphics object from CreateGraphics holds a device context and is disposed
            // before returning.
            graphics.Dispose();
            return result;
        }

        /// <summary>
        /// Turns the search box into words split on spaces. Returns null for blank or
        /// whitespace-only text, which the search takes as no text filter.
        /// </summary>
        private string[] GetSearchText()
        {
            string searchText = this.txtSearch.Text.Trim();
            string[] result = null;

            char[] splitChar = new char[] { ' ' };

            if (searchText != "")
                result = searchText.Split(splitChar);

            return result;
        }

        /// <summary> Reset the found photos to full photo list
        /// </summary>

        private void ResetSearch()
        {
            // Clears every search control and then the query object; it does not run a search
            // itself, so callers such as the reset button call SearchAll afterwards.
            this.txtSearch.Text = "";
            this.listViewMonth.UnCheck();
            this.listViewYear.UnCheck();
            this.lstSearchPeople.UnCheck();
            this.treeListViewFolder.UnCheck();
            this.treeListViewCategory.UnCheck();
            this.explorerTreeFolder.UnCheckFolders();
            
            this.searchQuery.Reset();
        }
        #endregion

        /// <summary>
        /// Reruns the search with the current controls, for example after typing in the search box.
        /// </summary>
        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            SearchAll(false);
        }

        private void btnResetSearch_Click(object sender, System.EventArgs e)
        {
            ResetSearch();
            SearchAll(false);
        }

        /// <summary>
        /// Lets other code check or uncheck a folder in the search tree. Nothing happens if the
        /// folder is not in the tree, and Checked is written only when it differs from the
        /// requested value.
        /// </summary>
        public void CheckSearchFolder(string folder, bool check)
        {
            TreeListViewItem tlvi = this.treeListViewFolder.FindTreeListViewItem(folder);
            if (tlvi != null)
            {
                if (tlvi.Checked != check)
                    tlvi.Checked = check;
            }
        }

        /// <summary>
        /// Same rule for a person in the search list: found by its PersonLabelInfo, changed only
        /// when different.
        /// </summary>
        public void CheckSearchPeople(PersonLabelInfo PLI, bool check)
        {
            ListViewItem lvi = this.lstSearchPeople.FindListViewItem(PLI);
            if (lvi != null)
            {
                if (lvi.Checked != check)
                    lvi.Checked = check;
            }
        }

        /// <summary>
        /// Same rule for a category, found by its CategoryLabelInfo.
        /// </summary>
        public void CheckSearchCategory(CategoryLabelInfo CLI, bool check)
        {
            TreeListViewItem tlvi = this.treeListViewCategory.FindTreeListViewItem(CLI);
            if (tlvi != null)
            {
                if (tlvi.Checked != check)
                    tlvi.Checked = check;
            }
        }

        /// <summary>
        /// Same rule for a year, found by its int value.
        /// </summary>
        public void CheckSearchYear(int year, bool check)
        {
            ListViewItem lvi = listViewYear.FindListViewItem(year);
            if (lvi != null)
            {
                if (lvi.Checked != check)
                    lvi.Checked = check;
            }
        }

        /// <summary>
        /// Same rule for a month, found by its string value.
        /// </summary>
        public void CheckSearchMonth(string month, bool check)
        {
            ListViewItem lvi = listViewMonth.FindListViewItem(month);
            if (lvi != null)
            {
                if (lvi.Checked != check)
                    lvi.Checked = check;
            }
        }
        #region thumbnail event handling

        /// <summary>
        /// Records the thumbnail under the mouse in HilitedImage for the context menu, and builds
        /// its hover text from the enabled options. The order is file name, date and time, then
        /// resolution; a line break goes before each part except the first, giving for example
        /// "IMG_01.jpg", a date line, and "1024 x 768". With all three options off, PreviewText is
        /// set to null.
        /// </summary>
        private void imgThumb_MouseEnter(object sender, EventArgs e)
        {
            PMImage imgThumb = (PMImage)sender;
            PhotoInfo photo = null;
            if (imgThumb != null)
            {
                this.HilitedImage = imgThumb;
                photo = (PhotoInfo)imgThumb.Tag;

                if (this.windowstate.ThumbnailPreviewTextDate || 
                    this.windowstate.ThumbnailPreviewTextFileName || 
                    this.windowstate.ThumbnailPreviewTextResolution)
                {
                    string previewText = "";

                    if (this.windowstate.ThumbnailPreviewTextFileName)
                    {
                        // The file name follows the last separator, \ or /.
                        int n = photo.Path.LastIndexOfAny(new char[] { '\\', '/' });
                        previewText += photo.Path.Substring((n > -1) ? n + 1 : 0);
                    }
                    if (this.windowstate.ThumbnailPreviewTextDate)
                    {
                        previewText += previewText == "" ? "" : "\r\n";
                        previewText += photo.CreationDate.ToShortDateString() + " " + photo.CreationDate.ToShortTimeString();
                    }
                    if (this.windowstate.ThumbnailPreviewTextResolution)
                    {
                        previewText += previewText == "" ? "" : "\r\n";
                        previewText += photo.Width.ToString() + " x " + photo.Height.ToString();
                    }

                    imgThumb.PreviewText = previewText;
                }
                else
                {
                    imgThumb.PreviewText = null;
                }
            }
            imgThumb = null;
        }
        /// <summary>
        /// Clears HilitedImage when the mouse leaves, so the context menu items see no hovered
        /// image.
        /// </summary>
        private void imgThumb_MouseLeave(object sender, EventArgs e)
        {
            PMImage imgThumb = (PMImage)sender;
            if (imgThumb != null)
            {
                this.HilitedImage = null;
            }
            imgThumb = null;
        }

        /// <summary>
        /// Only a left-button double-click opens the photo.
        /// </summary>
        private void imgThumb_DoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PMImage imgThumb = (PMImage)sender;

            if(e.Button == MouseButtons.Left)
                ShowFullScreen(imgThumb);
        }
        
        /// <summary>
        /// Loads the thumbnail's PhotoInfo into the photo panel. The dialog is opened only if that
        /// load left Globals.CurrentPhotoImage set.
        /// </summary>
        private void ShowFullScreen(PMImage image)
        {
            if (image != null)
            {
                PhotoInfo photoInfo = (PhotoInfo)image.Tag;
                this.photopanel.ShowPhoto(photoInfo);

                if (Globals.CurrentPhotoImage != null)
                    this.ShowPhotoDialog(false);
            }
        }

        /// <summary>
        /// Every drag over a thumbnail is offered as a move, whatever the data.
        /// </summary>
        private void imgThumb_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        #endregion

        #region Menu items for thumbnails
        /// <summary>
        /// Lets the thumbnail control re-lay out its contents when its panel changes size; the null
        /// check covers a resize before the control exists.
        /// </summary>
        private void panelThumbnailsPanel_Resize(object sender, System.EventArgs e)
        {
            if (this.pmControlThumbnails != null)
                this.pmControlThumbnails.ResizeContents();
        }

        /// <summary>
        /// The AND and OR people items act as a pair of radio buttons: choosing one unchecks the
        /// other. Clicking the item that is already checked does nothing. The search is rerun only
        /// when a people filter is active, since the mode affects only that facet.
        /// </summary>
        private void menuItemDefaultPeopleSearchAnd_Click(object sender, System.EventArgs e)
        {
            if (this.menuItemDefaultPeopleSearchAnd.Checked == false)
            {
                this.menuItemDefaultPeopleSearchAnd.Checked = true;
                this.menuItemDefaultPeopleSearchOr.Checked = false;
                if (this.searchQuery.SearchPeople != null)
                    this.SearchAll(false);
            }
        }

        private void menuItemDefaultPeopleSearchOr_Click(object sender, System.EventArgs e)
        {
            if (this.menuItemDefaultPeopleSearchOr.Checked == false)
            {
                this.menuItemDefaultPeopleSearchAnd.Checked = false;
                this.menuItemDefaultPeopleSearchOr.Checked = true;
                if (this.searchQuery.SearchPeople != null)
                    this.SearchAll(false);
            }
        }

        /// <summary>
        /// Same pairing for the category AND/OR mode, rerunning only when a category filter is
        /// active.
        /// </summary>
        private void menuItemDefaultCategorySearchAnd_Click(object sender, System.EventArgs e)
        {
            if (this.menuItemDefaultCategorySearchAnd.Checked == false)
            {
                this.menuItemDefaultCategorySearchAnd.Checked = true;
                this.menuItemDefaultCategorySearchOr.Checked = false;
                if (this.searchQuery.SearchCategory != null)
                    this.SearchAll(false);
            }
        }

        private void menuItemDefaultCategorySearchOr_Click(object sender, System.EventArgs e)
        {
            if (this.menuItemDefaultCategorySearchOr.Checked == false)
            {
                this.menuItemDefaultCategorySearchAnd.Checked = false;
                this.menuItemDefaultCategorySearchOr.Checked = true;
                if (this.searchQuery.SearchCategory != null)
                    this.SearchAll(false);
            }
        }

        /// <summary>
        /// Deletes after a confirmation dialog. If the hovered thumbnail is part of the selection,
        /// the whole selection is the target; otherwise only the hovered thumbnail is, wrapped in a
        /// one-item list. With no hovered thumbnail nothing happens.
        /// </summary>
        private void menuItemPMImageDelete_Click(object sender, System.EventArgs e)
        {
            if (this.HilitedImage != null)
            {
                if (pmControlThumbnails.SelectedImages.Contains(this.HilitedImage))
                {
                    int count = pmControlThumbnails.SelectedImages.Count;
                    if (count > 0)
                    {
                        Globals.dlgDeletePhotos.SelectedList = pmControlThumbnails.SelectedImages;
                        if (Globals.dlgDeletePhotos.ShowDialog(this) == DialogResult.OK)
                        {
                            DeletePhotos(pmControlThumbnails.SelectedImages);
                        }
                    }
                }
                else
                {
                    ArrayList list = new ArrayList();
                    list.Add(this.HilitedImage);
                    Globals.dlgDeletePhotos.SelectedList = list;
                    if (Globals.dlgDeletePhotos.ShowDialog(this) == DialogResult.OK)
                    {
                        DeletePhotos(list);
                    }
                }
            }
        }

        /// <summary>
        /// Rotates by 270 degrees, using the same rule as delete: the whole selection if the
        /// hovered image is in it, else just the hovered image.
        /// </summary>
        private void menuItemPMImageRotateLeft_Click(object sender, System.EventArgs e)
        {
            if (pmControlThumbnails.SelectedImages.Contains(this.HilitedImage))
            {
                RotatePhotos(pmControlThumbnails.SelectedImages, 270);
            }
            else
            {
                RotatePhoto(this.HilitedImage, 270);
            }
        }

        /// <summary>
        /// Rotates by 90 degrees with the same selection rule.
        /// </summary>
        private void menuItemPMImageRotateRight_Click(object sender, System.EventArgs e)
        {
            if (pmControlThumbnails.SelectedImages.Contains(this.HilitedImage))
            {
                RotatePhotos(pmControlThumbnails.SelectedImages, 90);
            }
            else
            {
                RotatePhoto(this.HilitedImage, 90);
            }
        }

        /// <summary>
        /// Rebuilds thumbnails for the selected images, or for every image in every group when
        /// nothing is selected.
        /// </summary>
        private void menuItemPMImageRefresh_Click(object sender, System.EventArgs e)
        {
            if (pmControlThumbnails.SelectedImages.Count > 0)
            {
                foreach (PMImage image in pmControlThumbnails.SelectedImages)
                {
                    image.CreateThumbs();
                }
            }
            else
            {
                foreach (PMGroup grp in pmControlThumbnails)
                {
                    foreach (PMImage image in grp)
                    {
                        image.CreateThumbs();
                    }
                }
            }
        }
        
        private void menuItemAbout_Click(object sender, System.EventArgs e)
        {
            Globals.dlgAbout.ShowDialog(this);
        }
        
        /// <summary>
        /// The property dialog is filled from windowstate. On OK, UpdateWindowState writes the
        /// changes back and returns a bit mask of what changed, which drives the refresh below.
        /// </summary>
        private void menuItemProperty_Click(object sender, System.EventArgs e)
        {
            Globals.dlgProperty.Initialize(this.windowstate);
            if (Globals.dlgProperty.ShowDialog(this) == DialogResult.OK)
            {
                UpdateThumbnailsState(Globals.dlgProperty.UpdateWindowState(this.windowstate));
            }
        }

         /// <summary>
         /// Applies the settings whose bits are set in flag; a zero flag does nothing. Each test
         /// uses a bitwise AND, so several changes can be applied in one call.
         /// </summary>
         public void UpdateThumbnailsState(uint flag)
        {
            if (flag > 0)
            {
                if ((flag & Globals.ThumbnailGroupSpacing) > 0)
                {
                    UpdateThumbnailGroupSpacing();
                }

                if ((flag & Globals.ThumbnailImageSpacing) > 0)
                {
                    UpdateThumbnailImageSpacing();
                }

                if ((flag & Globals.ThumbnailFrame) > 0)
                {
                    UpdateThumbnailFrame();
                }

                if ((flag & Globals.ThumbnailDropShadowStyle) > 0)
                {
                    UpdateThumbnailDropShadow();
                }

                if ((flag & Globals.ThumbnailGroupFullPath) > 0)
                {
                    UpdateThumbnailGroupFullPath();
                }

                // Any change to bullets, caption, labels, label count, preview, preview text,
                // title or title style rebuilds every thumbnail in every group through
                // UpdateThumbnail.
                if ((flag & (Globals.ThumbnailBullet |
                             Globals.ThumbnailCaption |
                             Globals.ThumbnailLabel |
                             Globals.ThumbnailNumberOfLabel |
                             Globals.ThumbnailPreView |
                             Globals.ThumbnailPreviewText |
                             Globals.ThumbnailTitle |
                             Globals.ThumbnailTitleStyle)) > 0)
                {
                    foreach (PMGroup grp in pmControlThumbnails)
                    {
                        foreach (PMImage pmImage in grp)
                        {
                            UpdateThumbnail(pmImage);
                        }
                    }
                }

                // Changing exclusions refilters the base photo list, so the search must be rerun
                // and the indexed folder view refreshed.
                if ((flag & Globals.ChangeExclusions) > 0)
                {
                    Library.photoList.UpdateFilter(this.windowstate.Exclusions);
                    SearchAll(false);
                    UpdateIndexedFolders();
                }

                if ((flag & Globals.ShowTips) > 0)
                {
                    pmControlThumbnails.ShowTip = this.windowstate.NavigationIndicatorShowTips;
                }
            }
        }

        /// <summary>
        /// Refreshes every thumbnail whose Path matches the photo. All groups are scanned, so a
        /// photo shown in more than one group is updated in each.
        /// </summary>
        private void UpdateAllThumbnails(PhotoInfo photo)
        {
            if (photo != null)
            {
                foreach (PMGroup grp in pmControlThumbnails)
                {
                    foreach (PMImage pmImage in grp)
                    {
                        if (pmImage.Path == photo.Path)
                        {
                            UpdateThumbnail(pmImage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies a photo's data onto its thumbnail: bullets, favorite mark, caption, label count,
        /// preview text and title. The label count is the number of people plus the number of
        /// categories. The preview text is the creation date and time in the invariant "g" format
        /// followed by the day of the week in parentheses.
        /// </summary>
        private void UpdateThumbnail(PMImage image)
        {
            PhotoInfo photo = (PhotoInfo)image.Tag;
            if ((image != null) && (photo != null))
            {
                UpdateThumbnailBullet(image, photo);
                UpdateFavorite(image, photo);
                UpdateThumbnailCaption(image, photo.Description);
                UpdateThumbnailLabel(image, photo);
                UpdateThumbnailNumber(image, photo.GetPeopleCount + photo.GetCategoriesCount);
                UpdateThumbnailPreview(image, photo.CreationDate.ToString("g", System.Globalization.DateTimeFormatInfo.InvariantInfo)
                                                    + " (" + photo.CreationDate.DayOfWeek.ToString() + ")");

                string longTitle;
                string shortTitle;

                // Title style 0 shows path and file name, style 1 shows the date and time, and any
                // other value shows both. The file name follows the last separator, \ or /.
                if (this.windowstate.ThumbnailTitleStyle == 0x0000)
                {
                    longTitle = photo.Path;
                    int n = photo.Path.LastIndexOfAny(new char[] { '\\', '/' });
                    shortTitle = photo.Path.Substring((n > -1) ? n + 1 : 0);
                }
                else if (this.windowstate.ThumbnailTitleStyle == 0x0001)
                {
                    longTitle = photo.CreationDate.ToLongDateString() + " " + photo.CreationDate.ToLongTimeString();
                    shortTitle = photo.CreationDate.ToShortDateString() + " " + photo.CreationDate.ToShortTimeString();
                }
                else
                {
                    longTitle = photo.Path + " " + photo.CreationDate.ToString();
                    int n = photo.Path.LastIndexOfAny(new char[] { '\\', '/' });
                    shortTitle = photo.Path.Substring((n > -1) ? n + 1 : 0) + " " + photo.CreationDate.ToShortDateString();
                }

                UpdateThumbnailTitle(image, longTitle, shortTitle);
            }
        }

        /// <summary>
        /// Rebuilds the colored bullets from scratch, so repeated calls never stack them. For
        /// example, a photo with two people and one category gets bullets 1 and 2 on the left and
        /// bullet 3 on the right in the category's color. With the bullet option off, the old
        /// bullets are still removed.
        /// </summary>
        public void UpdateThumbnailBullet(PMImage imgThumb, PhotoInfo photo)
        {
            int bulletCount = 0;
            if ((imgThumb != null) && (photo != null))
            {
                imgThumb.RemoveAllBullets();

                if (this.windowstate.ThumbnailBullet == true)
                {
                    // Person bullets go on the left, alternating between the two person colors;
                    // bulletCount is raised before the parity test, so the first bullet takes color 2.
                    // Category bullets go on the right and continue the same numbering.
                    for (int pcount = 0; pcount < photo.GetPeopleCount; pcount++)
                        imgThumb.AddBullet(++bulletCount, (bulletCount % 2 == 0) ? Globals.PersonBulletColor1 : Globals.PersonBulletColor2, Color.LightGreen, PMImage.BulletSides.Left);

                    if (photo.GetCategoriesCount > 0)
                    {
                        foreach (CategoryLabelInfoWrapper cateWrapper in photo.GetCategories)
                        {
                            CategoryLabelInfo CLI = cateWrapper.CLI;

                            imgThumb.AddBullet(++bulletCount, CLI.CategoryColor, Color.LightGray, PMImage.BulletSides.Right);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Favorite and representative image both follow the photo's Favorite mark; any other mark
        /// clears both.
        /// </summary>
        public void UpdateFavorite(PMImage image, PhotoInfo photo)
        {
            if ((image != null) && (photo != null))
            {
                image.Favorite = (photo.PhotoMark == (int)Globals.PhotoMark.Favorite) ? true : false;
                image.RepresentativeImage = (photo.PhotoMark == (int)Globals.PhotoMark.Favorite) ? true : false;
            }
        }

        /// <summary>
        /// The caption text is always stored; it is shown only when the caption option is on and
        /// the text is not empty.
        /// </summary>
        public void UpdateThumbnailCaption(PMImage image, string caption)
        {
            image.Caption = caption;
            if ((this.windowstate.ThumbnailCaption == true) && (caption != ""))
                image.CaptionVisible = true;
            else
                image.CaptionVisible = false;
        }
        
        /// <summary>
        /// Titles are set only for a non-null image; visibility follows the title option.
        /// </summary>
        private void UpdateThumbnailTitle(PMImage image, string longtitle, string shorttitle)
        {
            if(image != null)
            {
                image.LongTitle = longtitle;
                image.ShortTitle = shorttitle;
            }

            if (this.windowstate.ThumbnailTitle == true)
                image.TitleVisible = true;
            else
                image.TitleVisible = false;
        }

        /// <summary>
        /// -1 is used whenever the label-count option is off or the photo has no people or
        /// categories.
        /// </summary>
        private void UpdateThumbnailNumber(PMImage image, int number)
        {
            if ((this.windowstate.ThumbnailNumberOfLabel) && (number > 0))
                image.Number = number;
            else
                image.Number = -1;
        }

        /// <summary>
        /// Writes the same PreviewText that imgThumb_MouseEnter sets, so the text built on hover
        /// replaces this one until the next full thumbnail update.
        /// </summary>
        private void UpdateThumbnailPreview(PMImage image, string previewtext)
        {
            if (this.windowstate.ThumbnailPreview)
            {
                image.PreviewImageVisible = true;
                image.PreviewText = previewtext;
            }
            else
            {
                image.PreviewImageVisible = false;
                image.PreviewText = null;
            }
        }
        #endregion

        #endregion
    }
}
