/*
 * Connects the main form's controls to the library model in both directions. User actions on the
 * category tree, thumbnail view, menus and folder explorer call into the library's category tree,
 * photo list, folder list and search query. Handlers for the model's add, remove and update events
 * then refresh the people lists, the category, folder, year and month views, and the thumbnails.
 * Each new photo and each new person or category label gets its handlers attached when the model
 * reports it, so later changes flow back through the photo_, PLI_ and CLI_ handlers. The
 * label-drag handlers share the LabelDrag flag and the LabelDragStart and LabelDragEnd points, and
 * every search ends in searchPhotoList_SearchCompleted, which rebuilds the thumbnail groups.
 */
using NeoPhotoMesaModel;
using SharpLibrary.WinControls;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	public partial class FrmPhotoMesa : Form
	{
		#region Category Controls
		
        /// <summary>
        /// Adds a top-level category with a unique default name, then opens its tree node for
        /// renaming at once; tvCategory_AfterLabelEdit switches label editing off again.
        /// </summary>
        private void btnNewCategory_Click(object sender, EventArgs e)
        {
            string name = GenerateNewCategoryName();
            Library.categoryTree.AddCategory(name, "",true);
            // The node is looked up by the name followed by a colon; if no node is found, no edit
            // starts.
            TreeNode tn = Library.categoryTree.FindTreeNode(name + ":");
            if (tn != null)
            {
                // TreeNode.BeginEdit requires the tree's LabelEdit to be on, so it is switched on
                // just before the edit.
                tvCategory.LabelEdit = true;
                tn.BeginEdit();
            }
        }

        /// <summary>
        /// Returns "New Category" if no root node shows that text, otherwise the first free
        /// numbered form counting from 1. For example, with "New Category" and "New Category (1)"
        /// present, 1 is taken and 2 is free, so it returns "New Category (2)".
        /// </summary>
        private string GenerateNewCategoryName()
        {
            bool bDone = false;
            string name = "New Category";
            int i = 1;
            if (IsInCategory(name))
            {
                // Each pass tries the next number and stops at the first free one. The list of
                // nodes is finite, so some number is always free.
                while (!bDone)
                {
                    if (!IsInCategory(name + " (" + i.ToString() + ")"))
                    {
                        bDone = true;
                        name = name + " (" + i.ToString() + ")";
                    }
                    i++;
                }
            }
            return name;
        }

        /// <summary>
        /// Compares the exact text of top-level nodes of tvCategory only; child nodes are not
        /// searched.
        /// </summary>
        private bool IsInCategory(string NewCategory)
        {
            foreach (TreeNode node in tvCategory.Nodes)
            {
                if (node.Text == NewCategory)
                {
                    return true;
                }
            }
            return false;
        }

        private void btnNewNode_Click(object sender, EventArgs e)
        {
            AddSubCategory();
        }

        /// <summary>
        /// Adds a uniquely named child under the selected node and starts a rename on it. Nothing
        /// happens when no node is selected or the node's Tag holds no CategoryLabelInfo.
        /// </summary>
        private void AddSubCategory()
        {
            TreeNode tn = tvCategory.SelectedNode;
            if (tn != null)
            {
                TreeNode newNode;
                // The name is made unique among the selected node's direct children, using the
                // same numbering as for categories.
                string name = GenerateNewNodeName(tn);
                CategoryLabelInfo categoryLabelInfo = (CategoryLabelInfo)tn.Tag;
                if (categoryLabelInfo != null)
                {
                    // Under a root node the new name becomes the whole value. Under a deeper node
                    // it is appended to the parent's value with a backslash, so a parent value
                    // "Trips" gives "Trips\New Node".
                    if (tn.Parent == null)
                    {
                        Library.categoryTree.AddCategory(categoryLabelInfo.Category, name, true);
                        // For a child of a root, the lookup key is the root's FullName with the
                        // name appended directly, with no backslash between them.
                        newNode = Library.categoryTree.FindTreeNode(categoryLabelInfo.FullName + name);
                    }
                    else
                    {
                        Library.categoryTree.AddCategory(categoryLabelInfo.Category, categoryLabelInfo.Value + "\\" + name, true);
                        newNode = Library.categoryTree.FindTreeNode(categoryLabelInfo.FullName + "\\" + name);
                    }

                    if (newNode != null)
                    {
                        // The parent is expanded so the node being renamed is visible.
                        newNode.Parent.Expand();
                        tvCategory.LabelEdit = true;
                        newNode.BeginEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same numbering scheme as GenerateNewCategoryName, but checks only the direct
        /// children of parent; a null parent just yields "New Node".
        /// </summary>
        private string GenerateNewNodeName(TreeNode parent)
        {
            bool bDone = false;
            string name = "New Node";
            int i = 1;
            if (parent != null)
            {
                if (IsInNode(parent, name))
                {
                    while (!bDone)
                    {
                        if (!IsInNode(parent, name + " (" + i.ToString() + ")"))
                        {
                            bDone = true;
                            name = name + " (" + i.ToString() + ")";
                        }
                        i++;
                    }
                }
            }
            return name;
        }

        private bool IsInNode(TreeNode parent, string NewNode)
        {
            if (parent != null)
            {
                foreach (TreeNode node in parent.Nodes)
                {
                    if (node.Text == NewNode)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Asks for confirmation before the selected category and its subcategories are removed
        /// through the category tree; Cancel or a node without a CategoryLabelInfo tag leaves
        /// everything unchanged.
        /// </summary>
        private void btnCategoryDelete_Click(object sender, EventArgs e)
        {
            TreeNode tn = tvCategory.SelectedNode;
            if (tn != null)
            {
                CategoryLabelInfo categoryLabelInfo = (CategoryLabelInfo)tn.Tag;
                if (categoryLabelInfo != null)
                {
                    if (MessageBox.Show(categoryLabelInfo.FullName + " and it's subcategory will be removed from PhotoMesa", "Delete Category", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                    {
                        Library.categoryTree.RemoveCategory(categoryLabelInfo);
                    }
                }
            }
        }

        private void btnCategoryEdit_Click(object sender, EventArgs e)
        {
            if (tvCategory.SelectedNode != null)
            {
                tvCategory.LabelEdit = true;
                tvCategory.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Runs when any label edit ends, whether it came from a new category, a new sub node or
        /// the edit button. A name that IsSameNodeName reports as taken cancels the edit and
        /// reopens it, leaving LabelEdit on, so the user has to choose another name.
        /// </summary>
        private void tvCategory_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            TreeNode tn = e.Node;
            if (Library.categoryTree.IsSameNodeName(tn, e.Label))
            {
                MessageBox.Show("Category name you specified already exists. Specify a different category name.");
                e.CancelEdit = true;
                tn.BeginEdit();
                return;
            }

            // WinForms passes a null Label when the user cancels the edit; null or empty text is
            // not applied, so the node keeps its old name.
            if (e.Label != null && e.Label != "")
            {
                Library.categoryTree.ChangeCategoryNode(tn, e.Label);
            }
            // Label editing stays off until code starts another edit, so a click on a node cannot
            // begin a rename.
            tvCategory.LabelEdit = false;
        }
        #endregion

private void txtSearch_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
{
    if (e.KeyCode == Keys.Enter)
    {
        SearchAll(false);
    }
}

/// <summary>
/// A TreeView does not move the selection on a right click by itself. Selecting the node under the
/// pointer on either button makes the edit, delete and sub-node actions work on the node that was
/// clicked.
/// </summary>
private void tvCategory_MouseDown(object sender, MouseEventArgs e)
{
    if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
    {
        TreeNode tn = tvCategory.GetNodeAt(e.X, e.Y);
        if (tn != null)
        {
            tvCategory.SelectedNode = tn;
        }
    }
}

public void EnableTimerSlideShow(bool enabled)
{
    timerSlideShow.Enabled = enabled;
}

private void menuItemSlideShow_Click(object sender, EventArgs e)
{
    SlideShowSelectedImages();
}

/// <summary>
/// Builds the list of file paths for a slideshow: the selected thumbnails if there are any,
/// otherwise every image in every group, in group order.
/// </summary>
private void SlideShowSelectedImages()
{
    string[] list = null;
    int i = 0;
    if (pmControlThumbnails.SelectedImages.Count > 0)
    {
        list = new string[pmControlThumbnails.SelectedImages.Count];
        foreach (Fenrofen.PhotoMesaControl.PMImage imgThumb in pmControlThumbnails.SelectedImages)
        {
            // The array is sized to the selection count, and i gives each selected image the next
            // slot.
            list[i++] = imgThumb.Path;
        }
    }
    else
    {
        // The total across groups is not known in advance, so paths go into an ArrayList first and
        // are then copied into a string array for SlideShow.
        ArrayList pathList = new ArrayList();
        foreach (Fenrofen.PhotoMesaControl.PMGroup g in pmControlThumbnails)
        {
            foreach (Fenrofen.PhotoMesaControl.PMImage imgThumb in g)
            {
                pathList.Add(imgThumb.Path);
            }
        }
        list = new string[pathList.Count];
        pathList.CopyTo(list);
    }

    SlideShow(list);
}

private void mnuExit_Click(object sender, EventArgs e)
{
    Close();
}

/// <summary>
/// Deletion needs at least one selected photo and an OK from the shared delete dialog, which is
/// given the same selection it will act on.
/// </summary>
private void menuItemEditDeletePhotosFromLibrary_Click(object sender, EventArgs e)
{
    int n = pmControlThumbnails.SelectedImages.Count;
    if (n > 0)
    {
        Globals.dlgDeletePhotos.SelectedList = pmControlThumbnails.SelectedImages;
        if (Globals.dlgDeletePhotos.ShowDialog(this) == DialogResult.OK)
        {
            DeletePhotos(pmControlThumbnails.SelectedImages);
        }
    }
}

#region Window Controls

/// <summary>
/// Only a non-zero height is stored, so collapsing the panel keeps the last real height in
/// Globals.PreviousLVInfoSize.
/// </summary>
private void panelLVInfo_SizeChanged(object sender, EventArgs e)
{
    if (panelLVInfo.Height > 0)
    {
        Globals.PreviousLVInfoSize = panelLVInfo.Height;
    }
}
#endregion

#region Photo Thumbnail Event Handlers

/// <summary>
/// Delete asks about and then deletes the selection. Enter opens a single selected photo or
/// otherwise runs a slideshow. F2 to F9 place the person assigned to that key at the pointer
/// position on the highlighted thumbnail.
/// </summary>
private void pmControlThumbnails_KeyDown(object sender, KeyEventArgs e)
{
    int selectedCount = pmControlThumbnails.SelectedImages.Count;
    if (e.KeyCode == Keys.Delete)
    {
        if (selectedCount > 0)
        {
            Globals.dlgDeletePhotos.SelectedList = pmControlThumbnails.SelectedImages;
            if (Globals.dlgDeletePhotos.ShowDialog(this) == DialogResult.OK)
            {
                DeletePhotos(pmControlThumbnails.SelectedImages);
            }
            return;
        }
    }
    else if (e.KeyCode == Keys.Enter)
    {
        // Exactly one selected photo is shown in the photo dialog. With none or several selected a
        // slideshow runs instead, and with none selected it covers every shown image.
        if (selectedCount >= 0)
        {
            if (selectedCount == 1)
            {
                // The loop with break just takes the one element of the SelectedImages collection.
                foreach (Fenrofen.PhotoMesaControl.PMImage imgThumb in pmControlThumbnails.SelectedImages)
                {
                    photopanel.ShowPhoto((PhotoInfo)imgThumb.Tag);
                    ShowPhotoDialog(false);
                    break;
                }
            }
            else
            {
                SlideShowSelectedImages();
                return;
            }
        }
    }
    else if (e.KeyCode >= Keys.F2 && e.KeyCode <= Keys.F9)
    {
        PersonLabelInfo pli = lstPeople.GetHotkeyPerson(e.KeyCode);
        // A person is placed only when one is assigned to the key, the mouse is over a thumbnail,
        // and that thumbnail's image is the highlighted one. MouseOverPMImage X and Y give the
        // position passed to LocatePerson.
        if (pli != null && MouseOverPMImage != null && MouseOverPMImage.Image != null && HilitedImage == MouseOverPMImage.Image)
        {
            PhotoInfo photoInfo = (PhotoInfo)MouseOverPMImage.Image.Tag;
            photoInfo.LocatePerson(pli, MouseOverPMImage.X, MouseOverPMImage.Y);
            // The current photo is redrawn in the photo panel; for any other photo, the people and
            // category check lists are refreshed instead.
            if (Globals.CurrentPhoto == photoInfo)
            {
                photopanel.ShowPhoto(photoInfo);
            }
            else
            {
                ChecklstPeople(photoInfo);
                ChecktvCategory(photoInfo); // some person may be associated with category
            }
        }
    }
}

/// <summary>
/// Unloads high-resolution images first. Then, for each thumbnail, it removes the photo from the
/// library, takes the thumbnail out of every group that holds it, and removes it from the control
/// by path.
/// </summary>
public void DeletePhotos(System.Collections.ICollection photolist)
{
    pmControlThumbnails.UnloadHiresImages();
    // Both callers here pass the control's SelectedImages, which the removals below can change, so
    // the loop runs over a copy.
    ArrayList selectedLst = new ArrayList(photolist);
    foreach (Fenrofen.PhotoMesaControl.PMImage imgThumb in selectedLst)
    {
        PhotoInfo photoInfo = (PhotoInfo)imgThumb.Tag;
        if (photoInfo != null)
        {
            Library.photoList.RemovePhoto(photoInfo);
        }
        foreach (Fenrofen.PhotoMesaControl.PMGroup g in pmControlThumbnails)
        {
            if (g.Contains(imgThumb))
            {
                g.RemoveImage(imgThumb);
            }
        }

        pmControlThumbnails.RemoveThumb(photoInfo.Path);
    }
}

#region Context Menu Event Handlers

/// <summary>
/// Chooses the window mode by the menu item's text, including the ampersand accelerator, so these
/// cases must match the menu texts exactly; any other text does nothing.
/// </summary>
private void menuItemChangeWindows_Click(object sender, System.EventArgs e)
{
    MenuItem mi = (MenuItem)sender;

    switch (mi.Text)
    {
        case "&Thumbnails Only":
            ChangeWindowForm((int)Globals.WINDOW_MODE.Setup);
            break;

        case "Search + Thumbnails(&Zoom)":
            ChangeWindowForm((int)Globals.WINDOW_MODE.Browsing);
            break;

        case "Search + Thumbnails(&Scroll) + Photo":
            ChangeWindowForm((int)Globals.WINDOW_MODE.Preview);
            break;
    }
}
#endregion

#region Explorer Event Handlers

/// <summary>
/// Only the first tab moves focus to the search box, while the cursor is refreshed on every tab
/// change.
/// </summary>
private void tabControlLV_SelectedIndexChanged(object sender, System.EventArgs e)
{
    if (tabControlLV.SelectedIndex == 0)
    {
        txtSearch.Focus();
    }
    ChangeCursor();
}
#endregion

#region Menu Event Handlers

private void menuItemEditSelectAll_Click(object sender, System.EventArgs e)
{
    pmControlThumbnails.SelectAllImages();
}
#endregion
#endregion

	#region Photo Collection Event Handlers

/// <summary>
/// Subscribes the form to the new photo's person, category and change events. It then adds the
/// photo's folder, year and month to the browse lists and refreshes the library info.
/// </summary>
private void photoList_PhotoAdded(System.Object sender, PhotoListEventArgs e)
{
    PhotoInfo p = e.Photo;
    if (p != null)
    {
        p.PersonAdded += new PhotoPersonAddedEventHandler(photo_PersonAdded);
        p.PersonRemoved += new PhotoPersonRemovedEventHandler(photo_PersonRemoved);
        p.CategoryAdded += new PhotoCategoryAddedEventHandler(photo_CategoryAdded);
        p.CategoryRemoved += new PhotoCategoryRemovedEventHandler(photo_CategoryRemoved);
        p.PhotoChanged += new EventHandler(photo_PhotoChanged);
    }
    treeListViewFolder.AddFolder(p.Folder);
    listViewYear.AddYear(p.CreationDate.Year);
    // "MMMM" formats the full month name in the current culture, so March becomes "March" in an
    // English culture.
    listViewMonth.AddMonth(p.CreationDate.ToString("MMMM"));
    ShowLibraryInfo();
}

/// <summary>
/// Writes each category's count into column 1, handling root rows here and deeper rows through
/// UpdateChildListViewCategory. A row without a CategoryLabelInfo tag keeps its text, but its
/// children are still visited.
/// </summary>
private void UpdateTreeListViewCategory()
{
    foreach (TreeListViewItem tlvi in treeListViewCategory.Items)
    {
        CategoryLabelInfo cli = (CategoryLabelInfo)tlvi.Tag;
        if (cli != null)
        {
            tlvi.SubItems[1].Text = cli.Count.ToString();
        }
        UpdateChildListViewCategory(tlvi);
    }
}

/// <summary>
/// Recurses once per tree level, so the depth matches the depth of the category tree.
/// </summary>
private void UpdateChildListViewCategory(TreeListViewItem tlvi)
{
    foreach (TreeListViewItem child in tlvi.Items)
    {
        CategoryLabelInfo cli = (CategoryLabelInfo)child.Tag;
        if (cli != null)
        {
            child.SubItems[1].Text = cli.Count.ToString();
        }
        UpdateChildListViewCategory(child);
    }
}

/// <summary>
/// Mirrors photoList_PhotoAdded by removing the photo's folder, year and month entries;
/// ShowLibraryInfo runs even when the photo is null.
/// </summary>
private void photoList_PhotoRemoved(System.Object sender, PhotoListEventArgs e)
{
    PhotoInfo p = e.Photo;
    if (p != null)
    {
        treeListViewFolder.RemoveFolder(p.Folder);
        listViewYear.RemoveYear(p.CreationDate.Year);
        listViewMonth.RemoveMonth(p.CreationDate.ToString("MMMM"));
    }
    ShowLibraryInfo();
}
#endregion

#region Person Collection Event Handlers

/// <summary>
/// Wires the label's drag and count events to this form, adds the person to both people lists, and
/// registers its hotkey so F2 to F9 in the thumbnail view can find it.
/// </summary>
private void personList_PersonAdded(System.Object sender, PersonListEventArgs e)
{
    PersonLabelInfo p = e.PLI;
    if (p != null)
    {
        p.MouseDown += new MouseEventHandler(PLI_MouseDown);
        p.MouseMove += new MouseEventHandler(PLI_MouseMove);
        p.MouseUp += new MouseEventHandler(PLI_MouseUp);
        p.CountChanged += new EventHandler(PLI_CountChanged);

        lstPeople.AddPerson(p);
        lstPeople.SetHotKey(p.Hotkey, p);
        lstSearchPeople.AddPerson(p);
        UpdateNumberOfPeople();
    }
}

/// <summary>
/// The hotkey is cleared first so GetHotkeyPerson no longer returns this person. A person used in
/// the current search query is also dropped from the query, and the result panel is refreshed.
/// </summary>
private void personList_PersonRemoved(System.Object sender, PersonListEventArgs e)
{
    PersonLabelInfo p = e.PLI;
    if (p != null)
    {
        lstPeople.SetHotKey(p.Hotkey, null);
        lstPeople.RemovePerson(p);
        lstSearchPeople.RemovePerson(p);
        UpdateNumberOfPeople();
        if (searchQuery.HasPerson(p))
        {
            searchQuery.RemovePerson(p);
            UpdateSearchResultPanel();
        }
    }
}

/// <summary>
/// Both lists locate the renamed entry by its previous name. Every photo whose ContainsPerson
/// result is non-null is then flagged through PhotoInfoChanged.
/// </summary>
private void personList_PersonUpdated(System.Object sender, PersonListEventArgs e)
{
    PersonLabelInfo p = e.PLI;
    if (p != null)
    {
        lstPeople.UpdatePerson(p, e.PrevName);
        lstSearchPeople.UpdatePerson(p, e.PrevName, false);
        foreach (PhotoInfo photo in Library.photoList.GetPhotoList)
        {
            if (photo.ContainsPerson(p) != null) // photo includes person
            {
                photo.PhotoInfoChanged = true;
            }
        }
    }
}

/// <summary>
/// With 12 people this reads "Total 12 people".
/// </summary>
private void UpdateNumberOfPeople()
{
    lblPeople.Text = "Total " + Library.personList.Count.ToString() + " people";
}
#endregion

#region Category Collection Event Handlers

/// <summary>
/// Hooks this form's drag handlers onto the new category label and adds the label to the category
/// list view.
/// </summary>
private void categoryTree_CategoryAdded(System.Object sender, CategoryListEventArgs e)
{
    CategoryLabelInfo cli = e.CLI;
    if (cli != null)
    {
        cli.MouseDown += new MouseEventHandler(CLI_MouseDown);
        cli.MouseMove += new MouseEventHandler(CLI_MouseMove);
        cli.MouseUp += new MouseEventHandler(CLI_MouseUp);
        treeListViewCategory.AddCategory(cli);
    }
}

/// <summary>
/// Follows the same steps as person removal: the list view entry goes, and a category used in the
/// search query is removed from it and the results refreshed.
/// </summary>
private void categoryTree_CategoryRemoved(System.Object sender, CategoryListEventArgs e)
{
    CategoryLabelInfo cli = e.CLI;
    if (cli != null)
    {
        treeListViewCategory.RemoveCategory(cli);
        if (searchQuery.HasCategory(cli))
        {
            searchQuery.RemoveCategory(cli);
            UpdateSearchResultPanel();
        }
    }
}

/// <summary>
/// The list view finds the entry by its old full name and applies the new name.
/// </summary>
private void categoryTree_CategoryUpdated(System.Object sender, CategoryListEventArgs e)
{
    treeListViewCategory.UpdateCategory(e.FullName, e.UpdatedName);
}
#endregion

#region Searching Event Handlers

/// <summary>
/// Keeps a wait cursor up while the thumbnails are rebuilt from the result and the result info and
/// search panel counts are updated.
/// </summary>
private void searchPhotoList_SearchCompleted(System.Object sender, System.EventArgs e)
{
    this.Cursor = Cursors.WaitCursor;
    ShowSearchResults();
    ShowSearchResultInfo();
    UpdateSearchPanel(library.searchPhotoList.SearchResult);
    if (library.searchPhotoList.SearchResult.Count == 0 && searchQuery.IsNull)
    {
        // reset search panel to library state because the search query is empty and the search result is empty
        InitializeSearchPanelCount(true);
    }
    this.Cursor = Cursors.Default;
}

/// <summary>
/// Clears all groups and rebuilds one group per collection in the search result. If manual mode is
/// off and representative mode is not already chosen, a result larger than a positive
/// ShowRepresentativeThreshold switches to representative mode. For example, 800 photos against a
/// threshold of 500 switches, while a threshold of 0 never does.
/// </summary>
private void ShowSearchResults()
{
    pmControlThumbnails.RemoveAllGroups();
    pmControlThumbnails.RepresentativeImageMode = windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowRepresentativePhotos ? true : false;
    if (!manualmode && !pmControlThumbnails.RepresentativeImageMode) // if not in representative image mode
    {
        if (library.searchPhotoList.Count > windowstate.ShowRepresentativeThreshold && windowstate.ShowRepresentativeThreshold > 0)
        {
            MessageBox.Show("Now switching to 'Representative Photos' mode because the number of displayed photos is greater than " + windowstate.ShowRepresentativeThreshold + ".  \r\nYou can change the mode manually in the 'View' menu, or you can turn off this automatic mode change in the 'Edit->Preferences' menu");
            // Only the representative menu item is left checked, and the same option is written to
            // both the window state and the search list so they agree.
            menuItemShowAllPhotos.Checked = false;
            menuItemShowUnhiddenPhotos.Checked = false;
            menuItemShowRepresentativePhotos.Checked = true;
            menuItemShowFavoritePhotosOnly.Checked = false;
            windowstate.ThumbnailShowPhotosOption = (int)SearchResultTypes.ShowRepresentativePhotos;
            library.searchPhotoList.SearchResultType = SearchResultTypes.ShowRepresentativePhotos;
            pmControlThumbnails.RepresentativeImageMode = true;
        }
    }
    // All groups are added, and SortThumbnailsGroup runs, between BeginUpdate and EndUpdate.
    pmControlThumbnails.BeginUpdate();

    Fenrofen.PhotoMesaControl.PMGroup pmGroup;
    Fenrofen.PhotoMesaControl.PMImage thumb;
    string title;
    foreach (CollectionInfo col in library.searchPhotoList.SearchGroup)
    {
        title = col.Title;

        // Without the full-path option, a group titled "Photos\2004\Trip" (or with slashes) shows
        // as "Trip"; titles without a separator are left as they are.
        if (!windowstate.ThumbnailGroupFullPath)
        {
            // Without the full-path option a group titled "Photos\2004\Trip" (or with slashes)
            // shows as "Trip". Titles without a separator are left as they are.
            if (title.IndexOfAny(new char[] { '\\', '/' }) > -1)
            {
                title = title.Substring(title.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            }
        }

        pmGroup = new Fenrofen.PhotoMesaControl.PMGroup(pmControlThumbnails, title);
        pmGroup.Tag = col;
        pmGroup.Comparer = new PMGroupItemSorter(library.searchPhotoList.SortType);
        // Every group gets the representative setting from ThumbnailShowPhotosOption, which may
        // have just been switched above.
        pmGroup.ShowRepImages = windowstate.ThumbnailShowPhotosOption == (int)SearchResultTypes.ShowRepresentativePhotos? true : false;

        foreach (PhotoInfo photo in col.PhotoList)
        {
            // Photos whose file is no longer on disk are skipped, so a group can end up with no
            // images.
            if (System.IO.File.Exists(photo.Path))
            {
                thumb = CreatePMImage(photo);
                pmGroup.AddImage(thumb);
            }
        }
        // Each group is sorted by PMGroupItemSorter with the search list's current SortType before
        // it is added.
        pmGroup.Sort();
        pmControlThumbnails.AddGroup(pmGroup);
    }
    SortThumbnailsGroup();
    pmControlThumbnails.EndUpdate();

    SetFocusImage();

    // If the current photo is not in the new result, the photo panel is cleared.
    if (!library.searchPhotoList.IsInSearchResult(Globals.CurrentPhoto))
    {
        photopanel.ShowPhoto(null);
    }
}

/// <summary>
/// Shows the first image of the first group in the photo panel. Nothing is shown when there are no
/// groups or the first group is empty, even if later groups hold images.
/// </summary>
private void SetFocusImage()
{
    Fenrofen.PhotoMesaControl.PMImage firstImage = null;

    if (pmControlThumbnails.Count > 0)
    {
        Fenrofen.PhotoMesaControl.PMGroup firstGroup = pmControlThumbnails[0];
        if (firstGroup.Count > 0)
        {
            firstImage = firstGroup[0];
            if (firstImage != null)
            {
                photopanel.ShowPhoto((PhotoInfo)firstImage.Tag);
            }
        }
    }
}

/// <summary>
/// Creates a thumbnail for a photo and wires its mouse, drag, caption and label events to this
/// form. It also gives the thumbnail the shared context menu and stores the PhotoInfo in Tag, which
/// other handlers cast back from. Returns null for a null photo.
/// </summary>
public Fenrofen.PhotoMesaControl.PMImage CreatePMImage(PhotoInfo photo)
{
    Fenrofen.PhotoMesaControl.PMImage image = null;

    if (photo != null)
    {
        image = new Fenrofen.PhotoMesaControl.PMImage(pmControlThumbnails, photo.Path);
        image.MouseEnter += new EventHandler(imgThumb_MouseEnter);
        image.MouseLeave += new EventHandler(imgThumb_MouseLeave);
        image.DoubleClick += new System.Windows.Forms.MouseEventHandler(imgThumb_DoubleClick);
        image.DragDrop += new Fenrofen.PhotoMesaControl.PMImage.DragImageEventHandler(imgThumb_DragDrop);
        image.DragEnter += new DragEventHandler(imgThumb_DragEnter);
        image.CaptionDoubleClick += new Fenrofen.PhotoMesaControl.PMImage.CaptionEventHandler(imgThumb_CaptionDoubleClick);
        image.LabelPositionChanged += new Fenrofen.PhotoMesaControl.PMImage.LabelPositionEventHandler(imgThumb_LabelPositionChanged);
        image.LabelDeleted += new Fenrofen.PhotoMesaControl.PMImage.LabelPositionEventHandler(imgThumb_LabelDeleted);
        image.ContextMenu = this.contextMenuPMImage;
        image.Tag = photo;
        UpdateThumbnail(image);
    }
    return image;
}
#endregion

#region Person Event Handlers

/// <summary>
/// Starts a label drag. Ctrl alone or Shift alone toggles the label's selection. A plain click on
/// an unselected label clears the other selected labels first, while a plain click on a selected
/// label keeps the selection so several labels can be dragged together. ModifierKeys is compared
/// with ==, so Ctrl and Shift together count as a plain click.
/// </summary>
private void PLI_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
{
    PersonLabelInfo pli = (PersonLabelInfo)sender;
    LabelDrag = true;
    if (Control.ModifierKeys == Keys.Control ||
        Control.ModifierKeys == Keys.Shift)
    {
        if (pli.Selected)
        {
            pli.Selected = false;
        }
        else
        {
            pli.Selected = true;
        }
    }
    else if (!pli.Selected)
    {
        photopanel.ClearLabelSelection();
        pli.Selected = true;
    }

    // The start point is kept in screen coordinates, because each label reports mouse positions
    // relative to itself.
    LabelDragStart = pli.PointToScreen(new Point(e.X, e.Y));
}

private void PLI_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
{
    PersonLabelInfo pli = (PersonLabelInfo)sender;
    if (LabelDrag)
    {
        LabelDragEnd = pli.PointToScreen(new Point(e.X, e.Y));
        // Moves by the distance since the last event, then makes the end point the new start, so
        // each event applies only the new movement. Going from (100,50) to (104,47) moves the
        // labels by (4,-3).
        photopanel.MoveSelectedLabels(LabelDragEnd.X - LabelDragStart.X, LabelDragEnd.Y - LabelDragStart.Y);
        LabelDragStart = LabelDragEnd;
    }
}

private void PLI_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
{
    // Ends the drag, so later moves do nothing until the next mouse down.
    LabelDrag = false;
}

/// <summary>
/// Each change to a person's count stamps LastUsed with the current time and refreshes that
/// person's entry in the people list.
/// </summary>
private void PLI_CountChanged(System.Object sender, System.EventArgs e)
{
    PersonLabelInfo person = (PersonLabelInfo)sender;
    if (person != null)
    {
        person.LastUsed = DateTime.Now;
        lstPeople.UpdatePerson(person);
    }
}
#endregion

#region Category Event Handlers

/// <summary>
/// Uses the same selection and drag logic as PLI_MouseDown and shares the same drag flag and points
/// with it.
/// </summary>
private void CLI_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
{
    CategoryLabelInfo cli = (CategoryLabelInfo)sender;
    LabelDrag = true;
    if (Control.ModifierKeys == Keys.Control ||
        Control.ModifierKeys == Keys.Shift)
    {
        if (cli.Selected)
        {
            cli.Selected = false;
        }
        else
        {
            cli.Selected = true;
        }
    }
    else if (!cli.Selected)
    {
        photopanel.ClearLabelSelection();
        cli.Selected = true;
    }

    LabelDragStart = cli.PointToScreen(new Point(e.X, e.Y));
}

private void CLI_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
{
    CategoryLabelInfo cli = (CategoryLabelInfo)sender;
    if (LabelDrag)
    {
        LabelDragEnd = cli.PointToScreen(new Point(e.X, e.Y));
        photopanel.MoveSelectedLabels(LabelDragEnd.X - LabelDragStart.X, LabelDragEnd.Y - LabelDragStart.Y);
        LabelDragStart = LabelDragEnd;
    }
}

private void CLI_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
{
    LabelDrag = false;
}
#endregion

#region Person and Category Event Handlers

/// <summary>
/// Refreshes every thumbnail of the changed photo, redraws its labels and info panel if it is the
/// current photo, and queues it in photoinfochangedQue.
/// </summary>
private void photo_PhotoChanged(System.Object sender, System.EventArgs e)
{
    PhotoInfo p = (PhotoInfo)sender;
    if (p != null)
    {
        UpdateAllThumbnails(p);
    }
    if (p == Globals.CurrentPhoto)
    {
        photopanel.ShowPhotoLabel();
        photopanel.ShowPhotoInfoPanel();
    }
    // The Contains check adds a photo that changes several times to the queue only once.
    if (!photoinfochangedQue.Contains(p))
    {
        photoinfochangedQue.Add(p);
    }
}
#endregion

#region Person Event Handlers

/// <summary>
/// For the current photo, the people check list is synced and the labels rearranged. If the photo
/// is in the search result, the search people counts are recomputed over the whole result.
/// </summary>
private void photo_PersonAdded(System.Object sender, PhotoItemChangedEventArgs e)
{
    PhotoInfo p = (PhotoInfo)sender;

    if (p == Globals.CurrentPhoto)
    {
        ChecklstPeople(p);
        photopanel.RearrangeLabels();
    }

    if (library.searchPhotoList.IsInSearchResult(p))
    {
        lstSearchPeople.UpdateSearchPeopleCount(library.searchPhotoList.SearchResult);
    }
}

private void photo_PersonRemoved(System.Object sender, PhotoItemChangedEventArgs e)
{
    PhotoInfo p = (PhotoInfo)sender;

    if (p == Globals.CurrentPhoto)
    {
        PersonLabelInfo pli = (PersonLabelInfo)e.Item;
        ChecklstPeople(p);
        photopanel.RearrangeLabels();
    }

    if (library.searchPhotoList.IsInSearchResult(p))
    {
        lstSearchPeople.UpdateSearchPeopleCount(library.searchPhotoList.SearchResult);
    }
}
#endregion

#region Category Event Handlers

/// <summary>
/// Follows the same pattern as the person handlers, but checks or unchecks just the affected
/// category in the category tree instead of rebuilding a check list.
/// </summary>
private void photo_CategoryAdded(System.Object sender, PhotoItemChangedEventArgs e)
{
    PhotoInfo p = (PhotoInfo)sender;

    if (p == Globals.CurrentPhoto)
    {
        Library.categoryTree.CheckCategory((CategoryLabelInfo)e.Item, true);
        photopanel.RearrangeLabels();
    }

    if (library.searchPhotoList.IsInSearchResult(p))
    {
        treeListViewCategory.UpdateSearchCategoryCount(library.searchPhotoList.SearchResult);
    }
}

private void photo_CategoryRemoved(System.Object sender, PhotoItemChangedEventArgs e)
{
    PhotoInfo p = (PhotoInfo)sender;

    if (p == Globals.CurrentPhoto)
    {
        CategoryLabelInfo cli = (CategoryLabelInfo)e.Item;
        Library.categoryTree.CheckCategory(cli, false);
        photopanel.RearrangeLabels();
    }

    if (library.searchPhotoList.IsInSearchResult(p))
    {
        treeListViewCategory.UpdateSearchCategoryCount(library.searchPhotoList.SearchResult);
    }
}
#endregion

/// <summary>
/// Each check change rebuilds the selected folder list from scratch. The new check state is
/// applied, including subfolders when that checkbox is on; then every checked node's photos are
/// loaded into the library and its path is recorded as selected before searching.
/// </summary>
private void explorerTreeFolder_AfterCheck(System.Object sender, System.Windows.Forms.TreeViewEventArgs e)
{
    // ADD OR REMOVE FOLDER OBJECT FROM FOLDER LIST TO GENERATE SearchFolders BOX IN QUERY
    // CLEAR FIRST SO THAT ALL CHECKED FOLDERS ARE ACCOUNTED FOR
    library.folderList.ClearSelectedFolder();
    if (e.Node.Checked)
    {
        if (checkBoxSubfolders.Checked)
        {
            explorerTreeFolder.CheckFolderWithSubfolders(e.Node);
        }
        else
        {
            explorerTreeFolder.CheckFolder(e.Node);
        }
    }
    else
    {
        if (checkBoxSubfolders.Checked)
        {
            explorerTreeFolder.UncheckFolderWithSubfolders(e.Node);
        }
        else
        {
            explorerTreeFolder.UncheckFolder(e.Node);
        }
    }

    TreeNodeData nodeData;
    string folderPath;
    foreach (TreeNode tn in explorerTreeFolder.CheckedNodes)
    {
        nodeData = (TreeNodeData)tn.Tag;
        folderPath = nodeData.GetPath();
        // A wait cursor is shown while each folder's photos are loaded.
        this.Cursor = Cursors.WaitCursor;
        library.AddPhotosInFolder(folderPath);
        library.folderList.AddSelectedFolder(folderPath);
        this.Cursor = Cursors.Default;
    }
    // DoEvents lets pending window messages be processed before the search starts.
    Application.DoEvents();
    SearchFolders();
}

/// <summary>
/// Turns the selected folders into folder list view items found by path, skipping folders with no
/// matching item. An empty selection passes null, so the search runs with no folder condition.
/// </summary>
private void SearchFolders()
{
    ArrayList selectedList = new ArrayList();
    TreeListViewItem lvi;
    foreach (Folder f in library.folderList.SelectedFolderList)
    {
        lvi = treeListViewFolder.FindTreeListViewItem(f.Path);
        if (lvi != null)
        {
            selectedList.Add(lvi);
        }
    }
    if (selectedList.Count > 0)
    {
        searchQuery.UpdateFolder(selectedList);
    }
    else
    {
        searchQuery.UpdateFolder(null);
    }
    SearchAll(false);
}

#region FolderList EventHandlers

/// <summary>
/// Refreshes the library info shown on the form when the folder list reports an added folder.
/// </summary>
private void folderList_FolderAdded(object sender, FolderListEventArgs e)
{
    ShowLibraryInfo();
}

#endregion
	}
}
