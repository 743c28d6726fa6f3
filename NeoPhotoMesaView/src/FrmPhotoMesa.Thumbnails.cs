/*
 * Keeps the thumbnail view of the main form in step with the window state and the search list.
 * Window-state settings are copied onto the thumbnail control, and person and category labels are
 * drawn on each thumbnail after being rotated to match the photo's orientation. Captions are
 * edited in place with one floating text box: a double-click places it, Enter or Escape hides it,
 * and losing focus commits the text and removes it. Sort, group and group-sort menus cast the
 * clicked item's position to a library enum, then re-sort or re-search and move the check marks.
 * It also handles zoom, cursors, photo-panel keys, people hotkeys and progress.
 */
using System;
using System.Net.Sockets;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Reflection;
using Fenrofen.PhotoMesaControl;
using NeoPhotoMesaModel;

namespace NeoPhotoMesaView
{
    public partial class FrmPhotoMesa : System.Windows.Forms.Form
    {
        /// <summary>
        /// Does nothing when either argument is null, so old labels stay. Otherwise all labels are
        /// cleared first and added back only if the ThumbnailLabel setting is on, so turning the
        /// setting off leaves the thumbnail bare.
        /// </summary>
        private void UpdateThumbnailLabel(PMImage image, PhotoInfo photo)
        {
            if (image != null && photo != null)
            {
                image.RemoveAllLabels();
                if (this.windowstate.ThumbnailLabel)
                {
                    foreach (PersonLabelInfoWrapper personwrapper in photo.GetPeople)
                    {
                        // A person stored at exactly (0, 0) is pinned to the top-left corner and
                        // is not rotated.
                        if (personwrapper.Pos.X == 0 && personwrapper.Pos.Y == 0)
                        {
                            image.AddLabel(personwrapper.PLI.Text, 0, 0, personwrapper.PLI.BackColor);
                            continue;
                        }
                        // Stored positions are treated as fractions from 0 to 1 and turned by the
                        // photo's orientation. For ROTATE90, (x, y) becomes (1 - y, x), so a label
                        // at (0.2, 0.3) is drawn at (0.7, 0.2). ROTATE180 mirrors both axes,
                        // giving (0.8, 0.7).
                        switch ((PMOrientation)photo.Orientation)
                        {
                            case PMOrientation.ROTATE90:
                                image.AddLabel(personwrapper.PLI.Text, 1 - personwrapper.Pos.Y, personwrapper.Pos.X, personwrapper.PLI.BackColor);
                                break;
                            case PMOrientation.ROTATE180:
                                image.AddLabel(personwrapper.PLI.Text, 1 - personwrapper.Pos.X, 1 - personwrapper.Pos.Y, personwrapper.PLI.BackColor);
                                break;
                            case PMOrientation.ROTATE270:
                                image.AddLabel(personwrapper.PLI.Text, personwrapper.Pos.Y, 1 - personwrapper.Pos.X, personwrapper.PLI.BackColor);
                                break;
                            default:
                                image.AddLabel(personwrapper.PLI.Text, personwrapper.Pos.X, personwrapper.Pos.Y, personwrapper.PLI.BackColor);
                                break;
                        }
                    }
                    foreach (CategoryLabelInfoWrapper categorywrapper in photo.GetCategories)
                    {
                        // A category stored at exactly (1, 0) is pinned to the top-right corner
                        // without rotation, and it shows FullName; the rotated cases below show
                        // Text.
                        if (categorywrapper.Pos.X == 1 && categorywrapper.Pos.Y == 0)
                        {
                            image.AddLabel(categorywrapper.CLI.FullName, 1, 0, categorywrapper.CLI.BackColor);
                            continue;
                        }
                        // The same rotation rules as for people: ROTATE270 maps (x, y) to (y, 1 -
                        // x), so (0.2, 0.3) becomes (0.3, 0.8).
                        switch ((PMOrientation)photo.Orientation)
                        {
                            case PMOrientation.ROTATE90:
                                image.AddLabel(categorywrapper.CLI.Text, 1 - categorywrapper.Pos.Y, categorywrapper.Pos.X, categorywrapper.CLI.BackColor);
                                break;
                            case PMOrientation.ROTATE180:
                                image.AddLabel(categorywrapper.CLI.Text, 1 - categorywrapper.Pos.X, 1 - categorywrapper.Pos.Y, categorywrapper.CLI.BackColor);
                                break;
                            case PMOrientation.ROTATE270:
                                image.AddLabel(categorywrapper.CLI.Text, categorywrapper.Pos.Y, 1 - categorywrapper.Pos.X, categorywrapper.CLI.BackColor);
                                break;
                            default:
                                image.AddLabel(categorywrapper.CLI.Text, categorywrapper.Pos.X, categorywrapper.Pos.Y, categorywrapper.CLI.BackColor);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the on/off ThumbnailFrame setting into Frame or None. The control's property is
        /// assigned only when the value actually changes.
        /// </summary>
        private void UpdateThumbnailFrame()
        {
            PMControl.DecoratorStyles decorator;
            if (this.windowstate.ThumbnailFrame)
            {
                decorator = PMControl.DecoratorStyles.Frame;
            }
            else
            {
                decorator = PMControl.DecoratorStyles.None;
            }
            if (pmControlThumbnails.DecoratorStyle != decorator)
            {
                pmControlThumbnails.DecoratorStyle = decorator;
            }
        }

        private void UpdateThumbnailDropShadow()
        {
            // The stored setting is cast straight to the control's enum, so its numbers must
            // follow the order of PMControl.DropShadowStyles.
            if (pmControlThumbnails.DropShadowStyle != (PMControl.DropShadowStyles)this.windowstate.ThumbnailDropShadowStyle)
            {
                pmControlThumbnails.DropShadowStyle = (PMControl.DropShadowStyles)this.windowstate.ThumbnailDropShadowStyle;
            }
        }

        private void UpdateThumbnailGroupSpacing()
        {
            if (pmControlThumbnails.SpaceBetweenGroups != this.windowstate.ThumbnailGroupSpacing)
            {
                pmControlThumbnails.SpaceBetweenGroups = this.windowstate.ThumbnailGroupSpacing;
            }
        }

        private void UpdateThumbnailImageSpacing()
        {
            if (pmControlThumbnails.SpaceBetweenImages != this.windowstate.ThumbnailImageSpacing)
            {
                // The setting is kept as a percentage and the control takes a fraction: a setting
                // of 25 becomes 0.25F.
                pmControlThumbnails.SpaceBetweenImages = this.windowstate.ThumbnailImageSpacing / 100.0F;
            }
        }

        private void UpdateThumbnailGroupFullPath()
        {
            foreach (PMGroup group in this.pmControlThumbnails)
            {
                // Each group's Tag holds the folder it came from. A group with no tag keeps the
                // title it already has.
                CollectionInfo folder = (CollectionInfo)group.Tag;
                if (folder != null)
                {
                    string title = folder.Title;
                    // When full paths are off, only the text after the last separator is kept.
                    // "Trips\2019\Beach" (or with slashes) shows as "Beach".
                    if (!this.windowstate.ThumbnailGroupFullPath)
                    {
                        if (title.IndexOfAny(new char[] { '\\', '/' }) > -1)
                        {
                            title = title.Substring(title.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
                        }
                    }
                    group.Title = title;
                }
            }
        }

        private void imgThumb_CaptionDoubleClick(object sender, PMImage.CaptionPositionEventArgs e)
        {
            PMImage image = (PMImage)sender;
            PhotoInfo photo = (PhotoInfo)image.Tag;
            // The single caption box is added to the thumbnail control only when it is not already
            // there. Its Tag is set at that moment and names the image whose caption the LostFocus
            // handler will save.
            if (!pmControlThumbnails.Controls.Contains(this.txtThumbnailCaption))
            {
                pmControlThumbnails.Controls.Add(this.txtThumbnailCaption);
                this.txtThumbnailCaption.Tag = image;
            }
            // The box is placed at the caption position given by the event and made as wide as the
            // image. Its height stays the same.
            this.txtThumbnailCaption.Location = new Point(e.XPos, e.YPos);
            this.txtThumbnailCaption.Size = new Size(e.ImageWidth, this.txtThumbnailCaption.Height);
            if (photo != null)
            {
                // The current description is loaded and fully selected, so typing replaces it.
                this.txtThumbnailCaption.Text = photo.Description;
                this.txtThumbnailCaption.SelectAll();
            }
            this.txtThumbnailCaption.BringToFront();
            // The box is shown before it gets focus, which a hidden box cannot take; losing focus
            // later commits the edit and removes the box.
            this.txtThumbnailCaption.Visible = true;
            this.txtThumbnailCaption.Focus();
        }

        private void txtThumbnailCaption_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter and Escape only hide the box and hand the focus to the thumbnails (Mono keeps
            // it on a hidden box); the commit itself happens in txtThumbnailCaption_LostFocus.
            if (e.KeyCode == Keys.Enter)
            {
                // The check makes these keys do nothing once the LostFocus handler has removed the
                // box.
                if (pmControlThumbnails.Controls.Contains(this.txtThumbnailCaption))
                {
                    this.txtThumbnailCaption.Visible = false;
                    pmControlThumbnails.Focus();
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                if (pmControlThumbnails.Controls.Contains(this.txtThumbnailCaption))
                {
                    this.txtThumbnailCaption.Visible = false;
                    pmControlThumbnails.Focus();
                }
            }
        }

        private void txtThumbnailCaption_LostFocus(object sender, System.EventArgs e)
        {
            // Runs only while the box is inside the thumbnail control. However focus leaves
            // (Enter, Escape or a click elsewhere), the text is compared with the image's current
            // caption. A changed text is saved both to the thumbnail and to the photo's
            // Description. The box is then always removed, which makes the next double-click add
            // it again with a new Tag.
            if (pmControlThumbnails.Controls.Contains(this.txtThumbnailCaption))
            {
                PMImage image = (PMImage)this.txtThumbnailCaption.Tag;
                PhotoInfo photo = (PhotoInfo)image.Tag;
                if (this.txtThumbnailCaption.Text != image.Caption &&
                    image != null && photo != null)
                {
                    this.UpdateThumbnailCaption(image, this.txtThumbnailCaption.Text);
                    photo.Description = this.txtThumbnailCaption.Text;
                    // The photo panel is refreshed only when it is showing this same photo.
                    if (Globals.CurrentPhoto == photo)
                    {
                        this.photopanel.ShowPhotoInfo();
                    }
                }
                pmControlThumbnails.Controls.Remove(this.txtThumbnailCaption);
            }
        }

        /// <summary>
        /// Handles a label dragged on a thumbnail. The label text is looked up first among the
        /// photo's people, then among its categories, and the new position is saved on the first
        /// match. The photo panel is redrawn if it shows this photo, even when no match was found.
        /// </summary>
        private void imgThumb_LabelPositionChanged(object sender, PMImage.LabelPositionEventArgs e)
        {
            PMImage image = (PMImage)sender;
            PhotoInfo photo = (PhotoInfo)image.Tag;
            if (photo != null)
            {
                PersonLabelInfoWrapper personwrapper = photo.ContainsPerson(e.Label);
                if (personwrapper != null)
                {
                    photo.LocatePerson(personwrapper.PLI, e.XPos, e.YPos);
                }
                else
                {
                    CategoryLabelInfoWrapper categorywrapper = photo.ContainsCategory(e.Label, false);
                    if (categorywrapper != null)
                    {
                        photo.LocateCategory(categorywrapper.CLI, e.XPos, e.YPos);
                    }
                }
                if (Globals.CurrentPhoto == photo)
                {
                    this.photopanel.ShowPhoto(photo);
                }
            }
        }

        /// <summary>
        /// Collects the Tag of each selected people-list item, skipping items without one. Returns
        /// an empty list when nothing is selected.
        /// </summary>
        public ICollection GetSelectedAnnotationPeople()
        {
            ArrayList people = new ArrayList();
            foreach (ListViewItem item in lstPeople.SelectedItems)
            {
                if (item.Tag != null)
                {
                    people.Add(item.Tag);
                }
            }
            return people;
        }        

        /// <summary>
        /// Returns the currently selected or first photo in the main photo view.
        /// </summary>
        /// <returns>a Photo object</returns>
        public PhotoInfo GetCurrentPhoto()
        {
            // Checked in this order: the focused image, then the first selected image as
            // enumerated, then the first image of the first group. Returns null if the control is
            // missing, the view is empty, or the first group has no images.
            PhotoInfo photo = null;
            if (pmControlThumbnails != null)
            {
                if (pmControlThumbnails.FocusImage != null)
                {
                    photo = (PhotoInfo)pmControlThumbnails.FocusImage.Tag;
                }
                else if (pmControlThumbnails.SelectedImages.Count > 0)
                {
                    // The loop stops after one pass, so it only reads the first selected image.
                    foreach (PMImage image in pmControlThumbnails.SelectedImages)
                    {
                        photo = (PhotoInfo)image.Tag;
                        break;
                    }
                }
                else if (pmControlThumbnails.Count > 0)
                {
                    foreach (PMImage image in pmControlThumbnails[0])
                    {
                        photo = (PhotoInfo)image.Tag;
                        break;
                    }
                }
            }
            return photo;
        }

        private void trackBarCVSlider_ValueChanged(object sender, System.EventArgs e)
        {
            // The slider value is a percentage: 150 is saved as the thumb size and sets a
            // magnification of 1.5.
            Globals.PhotoThumbSize = trackBarCVSlider.Value;
            this.pmControlThumbnails.Magnification = (float)(Globals.PhotoThumbSize) / 100;
        }

        private void btnCVZoomOut_Click(object sender, System.EventArgs e)
        {
            // Steps down by 50 but never below 50: 120 becomes 70, and 100 or 80 becomes 50.
            // Setting Value raises ValueChanged, which applies the new magnification.
            if (trackBarCVSlider.Value > 100)
            {
                trackBarCVSlider.Value = trackBarCVSlider.Value - 50;
            }
            else
            {
                trackBarCVSlider.Value = 50;
            }
        }

        private void btnCVZoomIn_Click(object sender, System.EventArgs e)
        {
            // Steps up by 50 but never above 500: 420 becomes 470, and 450 or 460 becomes 500.
            if (trackBarCVSlider.Value < 450)
            {
                trackBarCVSlider.Value = trackBarCVSlider.Value + 50;
            }
            else
            {
                trackBarCVSlider.Value = 500;
            }
        }

        private void radioZoom_CheckedChanged(object sender, System.EventArgs e)
        {
            // The guard makes this a no-op when the tree-map layout is already on. Tree-map mode
            // turns off the zoom controls, enables the representative-photos menu and sets
            // selection input mode.
            if (pmControlThumbnails.LayoutStyle != PMControl.LayoutStyles.TreeMap)
            {
                menuItemShowRepresentativePhotos.Enabled = true;
                this.btnCVZoomIn.Enabled = false;
                this.btnCVZoomOut.Enabled = false;
                this.trackBarCVSlider.Enabled = false;
                this.pmControlThumbnails.LayoutStyle = PMControl.LayoutStyles.TreeMap;
                this.pmControlThumbnails.InputMode = PMControl.InputModes.Selection;
            }
        }

        private void radioScroll_CheckedChanged(object sender, System.EventArgs e)
        {
            if (pmControlThumbnails.LayoutStyle != PMControl.LayoutStyles.Column)
            {
                // If representative photos are shown, the show-photos handler is called as if Show
                // Unhidden Photos were clicked. This happens before that menu item is disabled for
                // the column layout.
                if (this.menuItemShowRepresentativePhotos.Checked)
                {
                    menuItemShowPhotos_Click(this.menuItemShowUnhiddenPhotos, new System.EventArgs());
                }
                menuItemShowRepresentativePhotos.Enabled = false;
                this.btnCVZoomIn.Enabled = true;
                this.btnCVZoomOut.Enabled = true;
                this.trackBarCVSlider.Enabled = true;
                this.pmControlThumbnails.LayoutStyle = PMControl.LayoutStyles.Column;
            }
        }

        /// <summary>
        /// Shows a pop-up menu when sort by button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSortBy_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The menu opens just below the button's bottom-left corner, and only for the left
                // mouse button.
                contextMenuSortBy.Show(buttonSortBy, new Point(0, buttonSortBy.Height));
            }
        }

        /// <summary>
        /// Performs sorting based on what the user selects, also checks that specific menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemContextMenuSortBy_Click(object sender, System.EventArgs e)
        {
            // The item's position among its siblings is used directly as the sort index. Menu
            // order must therefore match the order of PhotoSortTypes.
            MenuItem selectedMenuItem = (MenuItem)sender;
            this.SelectSortByMenu(selectedMenuItem.Index);
        }

        private void SelectSortByMenu(int Index)
        {
            if (library != null)
            {
                // The index is cast to PhotoSortTypes and stored on the library's search list,
                // which SortThumbnails reads to build each group's comparer.
                library.searchPhotoList.SortType = (PhotoSortTypes)Index;
                if (library.searchPhotoList.SortType == PhotoSortTypes.AspectRatioAsc || library.searchPhotoList.SortType == PhotoSortTypes.AspectRatioDsc)
                {
                    // For aspect-ratio sorts, each thumbnail's current ratio is copied onto its
                    // photo before the sort runs.
                    this.UpdatePhotoAspectRatio();
                }
                this.SortThumbnails();
                this.CheckSortByMenu(Index);
                // Unless enhanced sorting is checked, group order follows the photo sort. Indexes
                // 0 and 1 map to the same group index, 2 and 3 are shifted by two (3 becomes 5),
                // and any other index falls back to 0.
                if (!this.menuItemEnhancedSorting.Checked)
                {
                    if (Index == 0 || Index == 1)
                    {
                        this.SelectSortGroupByMenu(Index);
                    }
                    else if (Index == 2 || Index == 3)
                    {
                        this.SelectSortGroupByMenu(Index + 2);
                    }
                    else
                    {
                        this.SelectSortGroupByMenu(0);
                    }
                }
            }
        }

        private void UpdatePhotoAspectRatio()
        {
            foreach (PMGroup group in pmControlThumbnails)
            {
                foreach (PMImage img in group)
                {
                    PhotoInfo photo = (PhotoInfo)img.Tag;
                    if (photo != null)
                    {
                        photo.AspectRatio = img.AspectRatio;
                    }
                }
            }
        }

        private void CheckSortByMenu(int Index)
        {
            // An index outside the context menu does nothing. The main-menu submenu is indexed
            // with the same value, so it needs at least as many items in the same order.
            if (Index > -1 && Index < this.contextMenuSortBy.MenuItems.Count)
            {
                foreach (MenuItem menu in this.contextMenuSortBy.MenuItems)
                {
                    // The "Enhanced Sorting" item is skipped, so its check mark is independent of
                    // the chosen sort.
                    if (menu.Text != "Enhanced Sorting")
                    {
                        menu.Checked = false;
                    }
                }
                this.contextMenuSortBy.MenuItems[Index].Checked = true;

                foreach (MenuItem menu in this.menuItemSortThumbnailsBy.MenuItems)
                {
                    menu.Checked = false;
                }
                this.menuItemSortThumbnailsBy.MenuItems[Index].Checked = true;

                // The button label shows the chosen sort, e.g. "Sort by (" + name + ")", with the
                // name taken from Globals.GetSortByName.
                this.buttonSortBy.Text = "Sort by (" + Globals.GetSortByName(Index) + ")"; 
            }
        }

        /// <summary>
        /// Shows a pop-up menu when group by button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonGroupBy_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The category submenu is rebuilt from the top-level nodes of the category tree
                // each time the menu opens, so it lists the current categories. Each item's text
                // becomes the category used for grouping.
                this.menuItemGroupByCategory.MenuItems.Clear();
                foreach (TreeNode treenode in NeoPhotoMesaModel.Library.categoryTree.Nodes)
                {
                    MenuItem menu = new MenuItem(treenode.Text);
                    menu.Click += new System.EventHandler(this.menuItemContextMenuGroupByCategory_Click);
                    this.menuItemGroupByCategory.MenuItems.Add(menu);
                }
                contextMenuGroupBy.Show(buttonGroupBy, new Point(0, buttonGroupBy.Height));
            }
        }

        /// <summary>
        /// Performs grouping based on what the user selects, also checks that specific menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemContextMenuGroupBy_Click(object sender, System.EventArgs e)
        {
            MenuItem selectedMenuItem = (MenuItem)sender;
            this.SelectGroupByMenu(selectedMenuItem.Index);
        }

        /// <summary>
        /// Performs grouping based on group by menu Index
        /// </summary>
        /// <param name="Index"></param>
        private void SelectGroupByMenu(int Index)
        {
            if (library != null)
            {
                // The current search result becomes the search domain, so regrouping runs over the
                // photos already found. The top category is cleared because only the
                // category-grouping handler sets it.
                library.searchPhotoList.SearchDomain = library.searchPhotoList.SearchResult;
                library.searchPhotoList.GroupType = (GroupTypes)Index;
                library.searchPhotoList.GroupByTopCategory = "";
                library.searchPhotoList.Search();
                this.CheckGroupByMenu(Index);
            }
        }

        private void CheckGroupByMenu(int Index)
        {
            // Like CheckSortByMenu, but every item is unchecked and the button text is taken from
            // the context-menu item itself.
            if (Index > -1 && Index < this.contextMenuGroupBy.MenuItems.Count)
            {
                foreach (MenuItem menu in this.contextMenuGroupBy.MenuItems)
                {
                    menu.Checked = false;
                }
                this.contextMenuGroupBy.MenuItems[Index].Checked = true;

                foreach (MenuItem menu in this.menuItemGroupThumbnailsBy.MenuItems)
                {
                    menu.Checked = false;
                }
                this.menuItemGroupThumbnailsBy.MenuItems[Index].Checked = true;

                this.buttonGroupBy.Text = "Group by (" + this.contextMenuGroupBy.MenuItems[Index].Text + ")"; 
            }
        }

        /// <summary>
        /// Shared by the category items of both the context menu and the main menu. The check marks
        /// of both group-by menus are cleared because a category choice has no fixed slot. The
        /// button text is updated even when no library is loaded.
        /// </summary>
        private void menuItemContextMenuGroupByCategory_Click(object sender, System.EventArgs e)
        {
            MenuItem selectedMenuItem = (MenuItem)sender;
            foreach (MenuItem menu in this.contextMenuGroupBy.MenuItems)
            {
                menu.Checked = false;
            }
            foreach (MenuItem menu in this.menuItemGroupThumbnailsBy.MenuItems)
            {
                menu.Checked = false;
            }
            this.buttonGroupBy.Text = "Group by (" + selectedMenuItem.Text + ")";
            if (library != null)
            {
                library.searchPhotoList.SearchDomain = library.searchPhotoList.SearchResult;
                library.searchPhotoList.GroupType = GroupTypes.Category;
                // The clicked item's text names the top-level category to group by.
                library.searchPhotoList.GroupByTopCategory = selectedMenuItem.Text;
                library.searchPhotoList.Search();
            }
        }

        /// <summary>
        /// Shows a pop-up menu when sort group by button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSortGroupBy_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                contextMenuSortGroupBy.Show(buttonSortGroupBy, new Point(0, buttonSortGroupBy.Height));
            }
        }

        /// <summary>
        /// Performs grouping and checks to the user selected correct menu option
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemSortGroupBy_Click(object sender, System.EventArgs e)
        {
            MenuItem selectedMenuItem = (MenuItem)sender;
            this.SelectSortGroupByMenu(selectedMenuItem.Index);
        }

        private void SelectSortGroupByMenu(int Index)
        {
            if (library != null)
            {
                // The index is cast to CollectionSortTypes, so menu order must match that enum.
                library.searchPhotoList.CollectionSortType = (CollectionSortTypes)Index;
                this.SortThumbnailsGroup();
                this.CheckSortGroupByMenu(Index);
            }
        }

        private void CheckSortGroupByMenu(int Index)
        {
            if (Index > -1 && Index < this.contextMenuSortGroupBy.MenuItems.Count)
            {
                foreach (MenuItem menu in this.contextMenuSortGroupBy.MenuItems)
                {
                    menu.Checked = false;
                }
                this.contextMenuSortGroupBy.MenuItems[Index].Checked = true;

                foreach (MenuItem menu in this.menuItemSortGroupsBy.MenuItems)
                {
                    menu.Checked = false;
                }
                this.menuItemSortGroupsBy.MenuItems[Index].Checked = true;

                this.buttonSortGroupBy.Text = "Sort groups by (" + Globals.GetSortGroupByName(Index) + ")"; 
            }
        }

        private void SortThumbnailsGroup()
        {
            // A new comparer is built from the current group sort type on each call. Callers must
            // make sure the library exists, because library is read here without a null check.
            pmControlThumbnails.Comparer = new PMGroupCollectionItemSorter(library.searchPhotoList.CollectionSortType);
            pmControlThumbnails.Sort();
        }

        private void SortThumbnails()
        {
            // Only images inside each group are reordered, each group with its own new comparer.
            // The order of the groups themselves does not change.
            foreach (PMGroup group in pmControlThumbnails)
            {
                group.Comparer = new PMGroupItemSorter(library.searchPhotoList.SortType);
                group.Sort();
            }
        }

        private void menuItemPMImageCaption_Click(object sender, System.EventArgs e)
        {
            {
                // Acts on the highlighted image. If that image is part of the selection, the
                // caption is applied to every selected image. Otherwise only the highlighted image
                // is changed.
                if (this.HilitedImage != null)
                {
                    FrmCaption frm = new FrmCaption();
                    PhotoInfo photo = (PhotoInfo)this.HilitedImage.Tag;
                    frm.Location = Cursor.Position;
                    if (pmControlThumbnails.SelectedImages.Contains(this.HilitedImage))
                    {
                        // With several images selected the dialog starts empty, so no one photo's
                        // description is shown as if all shared it.
                        if (pmControlThumbnails.SelectedImages.Count > 1)
                        {
                            frm.Caption = "";
                        }
                        else
                        {
                            frm.Caption = (photo != null) ? photo.Description : "";
                        }
                        if (frm.ShowDialog(this) == DialogResult.OK)
                        {
                            // Each selected image gets the same caption. Images without a photo
                            // only have their thumbnail caption changed.
                            foreach (PMImage image in pmControlThumbnails.SelectedImages)
                            {
                                photo = (PhotoInfo)image.Tag;
                                this.UpdateThumbnailCaption(image, frm.Caption);
                                if (photo != null)
                                {
                                    photo.Description = frm.Caption;
                                    if (Globals.CurrentPhoto == photo)
                                    {
                                        this.photopanel.ShowPhotoInfo();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        frm.Caption = (photo != null) ? photo.Description : "";
                        if (frm.ShowDialog(this) == DialogResult.OK)
                        {
                            this.UpdateThumbnailCaption(this.HilitedImage, frm.Caption);
                            if (photo != null)
                            {
                                photo.Description = frm.Caption;
                                if (Globals.CurrentPhoto == photo)
                                {
                                    this.photopanel.ShowPhotoInfo();
                                }
                            }
                        }
                    }
                    // The dialog is disposed after either path has finished.
                    frm.Dispose();
                }
            }
        }

        public NeoPhotoMesaState GetNeoPhotoMesaState()
        {
            return this.windowstate;
        }

        private void checkShowIndexedFolders_CheckedChanged(object sender, EventArgs e)
        {
            // Swaps which folder tree fills the search panel: the list of indexed folders or the
            // full explorer tree. The check marks are then rebuilt from the search query's
            // folders, so both views show the same choice.
            if (checkShowIndexedFolders.Checked)
            {
                this.panelSearchFolder.Controls.Clear();
                this.panelSearchFolder.Controls.Add(this.treeListViewFolder);
                this.RefreshCheckStateOfIndexedFolderOnly();
            }
            else
            {
                this.panelSearchFolder.Controls.Clear();
                this.panelSearchFolder.Controls.Add(this.explorerTreeFolder);
                this.RefreshCheckStateOfExplorerTree();
            }
        }

        private void RefreshCheckStateOfIndexedFolderOnly()
        {
            // All checks are cleared first. Each query path found in the list has its branch
            // expanded so the item is visible, and is then checked. Paths not found are skipped,
            // and a null folder list leaves everything unchecked.
            this.treeListViewFolder.UnCheck();
            if (this.searchQuery.SearchFolder != null)
            {
                foreach (string path in searchQuery.SearchFolder)
                {
                    TreeListViewItem item = this.treeListViewFolder.FindTreeListViewItem(path);
                    if (item != null)
                    {
                        this.treeListViewFolder.ExpandRootToNode(item);
                        this.treeListViewFolder.Check(item, true);
                    }
                }
            }
        }

        private void RefreshCheckStateOfExplorerTree()
        {
            // Same rebuild for the explorer tree, with each query path passed to CheckFolder.
            this.explorerTreeFolder.UnCheckFolders();
            if (this.searchQuery.SearchFolder != null)
            {
                foreach (string path in searchQuery.SearchFolder)
                {
                    this.explorerTreeFolder.CheckFolder(path);
                }
            }
        }

        private void pmControlThumbnails_MouseEnter(object sender, System.EventArgs e)
        {
            this.ChangeCursor();
        }

        private void ChangeCursor()
        {
            // Tab 1 is used for hotkey tagging and gets the custom cursor of Globals.HotkeyCursor.
            // The other tabs use the hand cursor.
            if (tabControlLV.SelectedIndex == 1)
            {
                pmControlThumbnails.Cursor = Globals.HotkeyCursor;
                // NavCursor is kept equal to Cursor, so both cursors of the control change
                // together.
                pmControlThumbnails.NavCursor = pmControlThumbnails.Cursor;
            }
            else
            {
                pmControlThumbnails.Cursor = System.Windows.Forms.Cursors.Hand;
                pmControlThumbnails.NavCursor = pmControlThumbnails.Cursor;
            }
        }

        private void FrmPhotoMesa_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            PhotoInfo photo = Globals.CurrentPhoto;
            // Keys are handled only when there is a current photo and the photo panel has focus.
            if (photo != null && photopanel.PhotoFocused)
            {
                // Space, Right and PageUp move forward. Back, Left and PageDown move backward,
                // which is the true second argument to ShowNextPhoto.
                if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Right || e.KeyCode == Keys.PageUp)
                {
                    this.ShowNextPhoto(photo, false);
                }
                else if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Left || e.KeyCode == Keys.PageDown)
                {
                    this.ShowNextPhoto(photo, true);
                }
                else if (e.KeyCode >= Keys.F2 && e.KeyCode <= Keys.F9)
                {
                    PersonLabelInfo person = this.lstPeople.GetHotkeyPerson(e.KeyCode);
                    if (person != null)
                    {
                        photopanel.AddPerson(person);
                    }
                }
                else if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
                {
                    // Delete removes the labels selected in the photo panel.
                    photopanel.RemoveLabels(Globals.RemoveLabelTypes.SelectedLabels);
                }
            }
        }

        private void pmControlThumbnails_MouseLeave(object sender, System.EventArgs e)
        {
            // Only Cursor is reset here; NavCursor keeps the value that ChangeCursor set.
            pmControlThumbnails.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void menuItemSetPeopleHotkey_Click(object sender, System.EventArgs e)
        {
            if (lstPeople.SelectedItems.Count > 0)
            {
                // One dialog is reused and shown once for each selected person in turn. Items
                // without a person in their Tag are skipped.
                FrmHotkey frm = new FrmHotkey();

                foreach (ListViewItem item in lstPeople.SelectedItems)
                {
                    PersonLabelInfo person = (PersonLabelInfo)item.Tag;
                    if (person == null)
                    {
                        continue;
                    }
                    // A person with hotkey 0 has none, so the next free hotkey is offered.
                    // Otherwise the current one is shown.
                    if (person.Hotkey == 0)
                    {
                        frm.InitializeHotkey(lstPeople.GetAvailableHotkeyIndex(), person.Text);
                    }
                    else
                    {
                        frm.InitializeHotkey(person.Hotkey, person.Text);
                    }
                    // The dialog opens at the screen position of the people list's top-left
                    // corner.
                    frm.Location = lstPeople.PointToScreen(new Point(0, 0));
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        // The person's former key is freed before the new one is taken.
                        lstPeople.SetHotKey(person.Hotkey, null);
                        lstPeople.SetHotKey(frm.HotkeyIndex, person);
                    }
                }
                frm.Dispose();
            }
        }

        private void menuItemGroupThumbnailsBy_Popup(object sender, System.EventArgs e)
        {
            // Same rebuild as in buttonGroupBy_MouseUp, done for the main menu's category submenu,
            // using the same click handler.
            this.menuItemGroupThumbnailsByCategory.MenuItems.Clear();
            foreach (TreeNode treenode in NeoPhotoMesaModel.Library.categoryTree.Nodes)
            {
                MenuItem menu = new MenuItem(treenode.Text);
                menu.Click += new System.EventHandler(this.menuItemContextMenuGroupByCategory_Click);
                this.menuItemGroupThumbnailsByCategory.MenuItems.Add(menu);
            }
        }

        private void library_Progress(object sender, ProgressEventArgs e)
        {
            // Progress is sent to the splash window and the progress window, to each one that
            // exists.
            if (Globals.SplashWindow != null)
            {
                Globals.SplashWindow.SetProgress(e.Percent, e.Message);
            }
            if (Globals.ProgressWindow != null)
            {
                Globals.ProgressWindow.SetProgress(e.Percent, e.Message);
            }
        }

        private void contextMenuPMImage_Popup(object sender, System.EventArgs e)
        {
            // Before the image context menu opens, CheckPhotoMark is run for the highlighted
            // image.
            this.CheckPhotoMark(this.HilitedImage);
        }
    }
}
