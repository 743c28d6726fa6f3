/*
 * Sets up the search filter controls of the photo form. It creates the folder and category tree
 * list views and four of their column headers, then sets layout, columns and check boxes on five
 * collapsible panels titled Folders, People, Category, Year and Month, each of which hosts one
 * checkable list. Each list's ItemCheck event is wired to a handler on this form, so checking an
 * entry is what drives the search. The People and Category panels also carry context menus with
 * And/Or radio choices; People starts on And and Category on Or. Every other panel, list view,
 * header and menu field touched here must already exist when InitializeTreeListView runs, since it
 * only assigns to them; the rest of the file disposes components and exposes the selected tab
 * index.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Atalasoft.Imaging;
using SharpLibrary;
using SharpLibrary.WinControls;

namespace NeoPhotoMesaView
{
    public partial class FrmPhotoMesa : System.Windows.Forms.Form
    {
        /// <summary>
        /// Only treeListViewFolder, treeListViewCategory and columnHeader14 to columnHeader17 are
        /// constructed here; every other field it uses must be non-null beforehand, or the first
        /// property assignment on it throws a NullReferenceException.
        /// </summary>
        private void InitializeTreeListView()
        {
            this.treeListViewFolder = new NeoPhotoMesaView.TreeListViewFolder();
            this.treeListViewFolder.ContextMenu = this.contextMenuUnidexFolder;
            // These headers are only created here; their Text and Width are set further down,
            // which works because AddRange stores these same header objects.
            this.columnHeader16 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader17 = new System.Windows.Forms.ColumnHeader();
            this.treeListViewCategory = new NeoPhotoMesaView.TreeListViewCategory();
            this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader15 = new System.Windows.Forms.ColumnHeader();
            // 
            // collapsiblePanelFolder
            // 
            this.collapsiblePanelFolder.ExpandedHeight = 200;
            // The same ARGB title colour is repeated on all five panels, so change every copy
            // together to keep the panel titles matching.
            this.collapsiblePanelFolder.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(33)), ((System.Byte)(93)), ((System.Byte)(198)));
            // Panel Y positions rise in stacking order, 234, 270, 306, 340, 375, and TabIndex
            // follows the same order, 2 to 6.
            this.collapsiblePanelFolder.Location = new System.Drawing.Point(5, 234);
            this.collapsiblePanelFolder.Name = "collapsiblePanelFolder";
            this.collapsiblePanelFolder.PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Expanded;
            // The panel is 336 wide, matching the folder tree list view's width, and starts with a
            // height of 0.
            this.collapsiblePanelFolder.Size = new System.Drawing.Size(336, 0);
            this.collapsiblePanelFolder.TabIndex = 2;
            this.collapsiblePanelFolder.TitleText = "Folders";
            // The folder panel is the only one of the five with a Resize handler wired here.
            this.collapsiblePanelFolder.Resize += new System.EventHandler(this.collapsiblePanelFolder_Resize);
            // 
            // panelSearchFolder
            // 
            this.panelSearchFolder.Controls.Add(this.treeListViewFolder);
            // 
            // treeListViewFolder
            // 
            this.treeListViewFolder.AllowColumnReorder = true;
            // BorderStyle, like the other lists, is FixedSingle so every filter list has the same
            // framed look.
            this.treeListViewFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // CheckBoxes takes a CheckBoxesTypes value on this tree list view, unlike the plain
            // ListViews below, which take a bool.
            this.treeListViewFolder.CheckBoxes = System.Windows.Forms.CheckBoxesTypes.Simple;
            // The Folder and Count columns are added before their captions and widths are set;
            // order does not matter since the header objects are shared.
            this.treeListViewFolder.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								  this.columnHeader16,
																								  this.columnHeader17});
            // With DockStyle.Fill the parent decides the final bounds, so the Location and Size
            // set below are only starting values.
            this.treeListViewFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            // HideSelection false keeps the selected row highlighted after focus moves to another
            // control.
            this.treeListViewFolder.HideSelection = false;
            this.treeListViewFolder.Location = new System.Drawing.Point(0, 0);
            this.treeListViewFolder.Name = "treeListViewFolder";
            this.treeListViewFolder.Size = new System.Drawing.Size(336, 0);
            this.treeListViewFolder.TabIndex = 0;
            // Checking a folder entry calls treeListViewFolder_ItemCheck on this form.
            this.treeListViewFolder.ItemCheck +=new System.Windows.Forms.ItemCheckEventHandler(treeListViewFolder_ItemCheck);
            // 
            // columnHeader16
            // 
            this.columnHeader16.Text = "Folder";
            // Column widths 250 and 80 add up to 330, which fits inside the 336-pixel control.
            this.columnHeader16.Width = 250;
            // 
            // columnHeader17
            // 
            this.columnHeader17.Text = "Count";
            this.columnHeader17.Width = 80;
            // 
            // collapsiblePanelPeople
            // 
            this.collapsiblePanelPeople.ContextMenu = this.contextMenuSearchPeople;
            // The people list goes straight into its collapsible panel, whereas the folder tree is
            // added to panelSearchFolder.
            this.collapsiblePanelPeople.Controls.Add(this.lstSearchPeople);
            this.collapsiblePanelPeople.ExpandedHeight = 200;
            this.collapsiblePanelPeople.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(33)), ((System.Byte)(93)), ((System.Byte)(198)));
            this.collapsiblePanelPeople.Location = new System.Drawing.Point(6, 270);
            this.collapsiblePanelPeople.Name = "collapsiblePanelPeople";
            this.collapsiblePanelPeople.PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Expanded;
            this.collapsiblePanelPeople.Size = new System.Drawing.Size(334, 0);
            this.collapsiblePanelPeople.TabIndex = 3;
            this.collapsiblePanelPeople.TitleText = "People";
            // 
            // lstSearchPeople
            // 
            this.lstSearchPeople.BackColor = System.Drawing.Color.White;
            this.lstSearchPeople.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // A plain ListView with CheckBoxes true raises ItemCheck before the item's Checked
            // value changes, so its handler sees the new state only through the event arguments.
            this.lstSearchPeople.CheckBoxes = true;
            this.lstSearchPeople.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.columnHeader11,
																							   this.columnHeader12,
																							   this.columnHeader13});
            this.lstSearchPeople.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstSearchPeople.ForeColor = System.Drawing.Color.Black;
            this.lstSearchPeople.FullRowSelect = true;
            this.lstSearchPeople.Location = new System.Drawing.Point(0, 0);
            this.lstSearchPeople.Name = "lstSearchPeople";
            this.lstSearchPeople.Size = new System.Drawing.Size(334, 0);
            this.lstSearchPeople.TabIndex = 1;
            // Columns are drawn only in Details view; any other View would hide the FirstName,
            // LastName and Count headers.
            this.lstSearchPeople.View = System.Windows.Forms.View.Details;
            // Checking a person calls lstSearchPeople_ItemCheck on this form.
            this.lstSearchPeople.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstSearchPeople_ItemCheck);
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "FirstName";
            // People column widths 109, 108 and 75 add up to 292, inside the 334-pixel list.
            this.columnHeader11.Width = 109;
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "LastName";
            this.columnHeader12.Width = 108;
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "Count";
            this.columnHeader13.Width = 75;
            // 
            // contextMenuSearchPeople
            // 
            this.contextMenuSearchPeople.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									 this.menuItemDefaultPeopleSearch});
            // 
            // menuItemDefaultPeopleSearch
            // 
            this.menuItemDefaultPeopleSearch.Index = 0;
            // And and Or sit as a submenu under Default People Search, with indexes 0 and 1.
            this.menuItemDefaultPeopleSearch.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																										 this.menuItemDefaultPeopleSearchAnd,
																										 this.menuItemDefaultPeopleSearchOr});
            this.menuItemDefaultPeopleSearch.Text = "Default People Search";
            // 
            // menuItemDefaultPeopleSearchAnd
            // 
            this.menuItemDefaultPeopleSearchAnd.Checked = true;
            this.menuItemDefaultPeopleSearchAnd.Index = 0;
            // RadioCheck only swaps the check mark for a radio dot; it does not uncheck the
            // sibling item when this one is checked.
            this.menuItemDefaultPeopleSearchAnd.RadioCheck = true;
            this.menuItemDefaultPeopleSearchAnd.Text = "And (Intersection)";
            this.menuItemDefaultPeopleSearchAnd.Click += new System.EventHandler(this.menuItemDefaultPeopleSearchAnd_Click);
            // 
            // menuItemDefaultPeopleSearchOr
            // 
            this.menuItemDefaultPeopleSearchOr.Index = 1;
            this.menuItemDefaultPeopleSearchOr.RadioCheck = true;
            this.menuItemDefaultPeopleSearchOr.Text = "Or (Union)";
            // Each choice has its own Click handler rather than one shared handler.
            this.menuItemDefaultPeopleSearchOr.Click += new System.EventHandler(this.menuItemDefaultPeopleSearchOr_Click);
            // 
            // collapsiblePanelCategories
            // 
            this.collapsiblePanelCategories.ContextMenu = this.contextMenuSearchCategory;
            // The category tree is added directly to its collapsible panel, like the people list.
            this.collapsiblePanelCategories.Controls.Add(this.treeListViewCategory);
            // ExpandedHeight is 200 on the Folders, People and Category panels; Year and Month set
            // none here.
            this.collapsiblePanelCategories.ExpandedHeight = 200;
            this.collapsiblePanelCategories.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(33)), ((System.Byte)(93)), ((System.Byte)(198)));
            this.collapsiblePanelCategories.Location = new System.Drawing.Point(5, 306);
            this.collapsiblePanelCategories.Name = "collapsiblePanelCategories";
            this.collapsiblePanelCategories.PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Expanded;
            this.collapsiblePanelCategories.Size = new System.Drawing.Size(336, 0);
            this.collapsiblePanelCategories.TabIndex = 4;
            this.collapsiblePanelCategories.TitleText = "Category";
            // 
            // contextMenuSearchCategory
            // 
            this.contextMenuSearchCategory.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									   this.menuItemDefaultCategorySearch});
            // 
            // menuItemDefaultCategorySearch
            // 
            this.menuItemDefaultCategorySearch.Index = 0;
            this.menuItemDefaultCategorySearch.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																										   this.menuItemDefaultCategorySearchAnd,
																										   this.menuItemDefaultCategorySearchOr});
            this.menuItemDefaultCategorySearch.Text = "Default Category Search";
            // 
            // menuItemDefaultCategorySearchAnd
            // 
            this.menuItemDefaultCategorySearchAnd.Index = 0;
            this.menuItemDefaultCategorySearchAnd.RadioCheck = true;
            this.menuItemDefaultCategorySearchAnd.Text = "And (Intersection)";
            this.menuItemDefaultCategorySearchAnd.Click += new System.EventHandler(this.menuItemDefaultCategorySearchAnd_Click);
            // 
            // menuItemDefaultCategorySearchOr
            // 
            this.menuItemDefaultCategorySearchOr.Checked = true;
            this.menuItemDefaultCategorySearchOr.Index = 1;
            this.menuItemDefaultCategorySearchOr.RadioCheck = true;
            this.menuItemDefaultCategorySearchOr.Text = "Or (Union)";
            this.menuItemDefaultCategorySearchOr.Click += new System.EventHandler(this.menuItemDefaultCategorySearchOr_Click);
            // 
            // treeListViewCategory
            // 
            this.treeListViewCategory.AllowColumnReorder = true;
            this.treeListViewCategory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // Tree check boxes use the same Simple type as the folder tree.
            this.treeListViewCategory.CheckBoxes = System.Windows.Forms.CheckBoxesTypes.Simple;
            this.treeListViewCategory.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																									this.columnHeader14,
																									this.columnHeader15});
            this.treeListViewCategory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListViewCategory.HideSelection = false;
            this.treeListViewCategory.Location = new System.Drawing.Point(0, 0);
            this.treeListViewCategory.Name = "treeListViewCategory";
            this.treeListViewCategory.Size = new System.Drawing.Size(336, 0);
            this.treeListViewCategory.TabIndex = 0;
            // Checking a category calls treeListViewCategory_ItemCheck on this form.
            this.treeListViewCategory.ItemCheck +=new System.Windows.Forms.ItemCheckEventHandler(treeListViewCategory_ItemCheck);
            // 
            // columnHeader14
            // 
            this.columnHeader14.Text = "Category";
            // Category column widths 200 and 80 add up to 280, within the 336-pixel control.
            this.columnHeader14.Width = 200;
            // 
            // columnHeader15
            // 
            this.columnHeader15.Text = "Count";
            this.columnHeader15.Width = 80;
            // 
            // collapsiblePanelYear
            // 
            this.collapsiblePanelYear.Controls.Add(this.listViewYear);
            this.collapsiblePanelYear.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(33)), ((System.Byte)(93)), ((System.Byte)(198)));
            this.collapsiblePanelYear.Location = new System.Drawing.Point(6, 340);
            this.collapsiblePanelYear.Name = "collapsiblePanelYear";
            this.collapsiblePanelYear.PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Expanded;
            this.collapsiblePanelYear.Size = new System.Drawing.Size(334, 0);
            this.collapsiblePanelYear.TabIndex = 5;
            this.collapsiblePanelYear.TitleText = "Year";
            // 
            // listViewYear
            // 
            this.listViewYear.BackColor = System.Drawing.Color.White;
            this.listViewYear.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // Year entries are checkable, and every change is reported through
            // listViewYear_ItemCheck.
            this.listViewYear.CheckBoxes = true;
            this.listViewYear.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeader9,
																							this.columnHeader10});
            this.listViewYear.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewYear.ForeColor = System.Drawing.Color.Black;
            this.listViewYear.FullRowSelect = true;
            this.listViewYear.Location = new System.Drawing.Point(0, 0);
            this.listViewYear.Name = "listViewYear";
            this.listViewYear.Size = new System.Drawing.Size(334, 0);
            this.listViewYear.TabIndex = 1;
            // Details view is needed for the Year and Count columns to appear.
            this.listViewYear.View = System.Windows.Forms.View.Details;
            this.listViewYear.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewYear_ItemCheck);
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Year";
            // Only the Year column gets a width; columnHeader10 keeps the ColumnHeader default.
            this.columnHeader9.Width = 200;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Count";
            // 
            // collapsiblePanelMonth
            // 
            this.collapsiblePanelMonth.Controls.Add(this.listViewMonth);
            // The month panel copies the year panel's setup, with its own position and TabIndex 6.
            this.collapsiblePanelMonth.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(33)), ((System.Byte)(93)), ((System.Byte)(198)));
            this.collapsiblePanelMonth.Location = new System.Drawing.Point(6, 375);
            this.collapsiblePanelMonth.Name = "collapsiblePanelMonth";
            this.collapsiblePanelMonth.PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Expanded;
            this.collapsiblePanelMonth.Size = new System.Drawing.Size(334, 0);
            this.collapsiblePanelMonth.TabIndex = 6;
            this.collapsiblePanelMonth.TitleText = "Month";
            // 
            // listViewMonth
            // 
            this.listViewMonth.BackColor = System.Drawing.Color.White;
            this.listViewMonth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listViewMonth.CheckBoxes = true;
            this.listViewMonth.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.columnHeader7,
																							 this.columnHeader8});
            // The month list fills its panel, so its starting 334 by 0 size is replaced on layout.
            this.listViewMonth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewMonth.ForeColor = System.Drawing.Color.Black;
            this.listViewMonth.FullRowSelect = true;
            this.listViewMonth.Location = new System.Drawing.Point(0, 0);
            this.listViewMonth.Name = "listViewMonth";
            this.listViewMonth.Size = new System.Drawing.Size(334, 0);
            // The month list has TabIndex 0 while the year list has 1; each index counts only
            // within its own panel.
            this.listViewMonth.TabIndex = 0;
            this.listViewMonth.View = System.Windows.Forms.View.Details;
            // Checking a month calls listViewMonth_ItemCheck on this form.
            this.listViewMonth.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewMonth_ItemCheck);
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Month";
            // As with years, only the first column gets a width; columnHeader8 keeps the default.
            this.columnHeader7.Width = 200;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Count";
        }
        /// <summary>
        /// Follows the standard Form dispose pattern: the components container is released only
        /// when disposing is true, and base.Dispose runs on both paths.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The null check covers the case where no container was ever created.
				if(components != null)
				{
					components.Dispose();
				}
			}
			// Calling base.Dispose last lets the Form release its own handle and child controls
			// after the container has been released.
			base.Dispose( disposing );
		}
		/// <summary>
		/// Read-only pass-through of tabControlLV.SelectedIndex; it is zero-based and is -1 when no
		/// tab is selected.
		/// </summary>
		public int SelectedTab { get { return 	tabControlLV.SelectedIndex; } }
	}
}
