using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using System.Resources;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.CodeDom.Compiler ;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

using NeoPhotoMesaModel;

using Atalasoft.Imaging;
using Atalasoft.Imaging.Codec;
using Atalasoft.Imaging.Drawing;

using SharpLibrary.WinControls;

namespace NeoPhotoMesaView 
{
	public partial class FrmPhotoMesa : System.Windows.Forms.Form
	{

        /// <summary>
        /// Builds the whole form layout. Docking follows the order of the Controls.Add calls, so
        /// reordering them changes which panel the splitters resize and which panel fills the
        /// remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmPhotoMesa));
            this.statusBarPM = new System.Windows.Forms.StatusBar();
            this.sbpMessage = new System.Windows.Forms.StatusBarPanel();
            this.sbpProgress = new System.Windows.Forms.StatusBarPanel();
            this.mainMenuPM = new System.Windows.Forms.MainMenu();
            this.mnuFile = new System.Windows.Forms.MenuItem();
            this.menuOpenFolder = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.mnuNewLibrary = new System.Windows.Forms.MenuItem();
            this.mnuOpenLibrary = new System.Windows.Forms.MenuItem();
            this.mnuSaveLibrary = new System.Windows.Forms.MenuItem();
            this.mnuSaveLibraryAs = new System.Windows.Forms.MenuItem();
            this.mnuSeparator3 = new System.Windows.Forms.MenuItem();
            this.mnuExportLibrary = new System.Windows.Forms.MenuItem();
            this.mnuExportEmail = new System.Windows.Forms.MenuItem();
            this.mnuExportWeb = new System.Windows.Forms.MenuItem();
            this.mnuSeparator4 = new System.Windows.Forms.MenuItem();
            this.mnuPageSetup = new System.Windows.Forms.MenuItem();
            this.mnuPrintPreview = new System.Windows.Forms.MenuItem();
            this.mnuPrint = new System.Windows.Forms.MenuItem();
            this.mnuSeparator6 = new System.Windows.Forms.MenuItem();
            this.mnuExit = new System.Windows.Forms.MenuItem();
            this.mnuEdit = new System.Windows.Forms.MenuItem();
            this.mnuRotateLeft = new System.Windows.Forms.MenuItem();
            this.mnuRotateRight = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuItemEditSelectAll = new System.Windows.Forms.MenuItem();
            this.menuItemEditUnselectAll = new System.Windows.Forms.MenuItem();
            this.menuItem31 = new System.Windows.Forms.MenuItem();
            this.menuItemEditOpenFile = new System.Windows.Forms.MenuItem();
            this.menuItemEditLocateOnDIsk = new System.Windows.Forms.MenuItem();
            this.menuItemEditDeletePhotosFromLibrary = new System.Windows.Forms.MenuItem();
            this.menuItem30 = new System.Windows.Forms.MenuItem();
            this.menuItemProperties = new System.Windows.Forms.MenuItem();
            this.mnuView = new System.Windows.Forms.MenuItem();
            this.mnuCollectionsPanel = new System.Windows.Forms.MenuItem();
            this.mnuThumbnailsPanel = new System.Windows.Forms.MenuItem();
            this.mnuPhotoPanel = new System.Windows.Forms.MenuItem();
            this.menuItemPhotoInfoPanel = new System.Windows.Forms.MenuItem();
            this.menuItemPhotoMesaStyles = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem22 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemShowAllPhotos = new System.Windows.Forms.MenuItem();
            this.menuItemShowUnhiddenPhotos = new System.Windows.Forms.MenuItem();
            this.menuItemShowRepresentativePhotos = new System.Windows.Forms.MenuItem();
            this.menuItemShowFavoritePhotosOnly = new System.Windows.Forms.MenuItem();
            this.menuItem27 = new System.Windows.Forms.MenuItem();
            this.mnuNextPhoto = new System.Windows.Forms.MenuItem();
            this.mnuPreviousPhoto = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemSortThumbnailsBy = new System.Windows.Forms.MenuItem();
            this.menuItemSortByDateAsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortByDateDsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortByFileNameAsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortByFileNameDsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortByNOPAsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortByNOPDsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortByNOCAsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortByNOCDsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortByAspectRatioAsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortByAspectRatioDsc = new System.Windows.Forms.MenuItem();
            this.menuItemGroupThumbnailsBy = new System.Windows.Forms.MenuItem();
            this.menuItemGroupThumbnailsByNone = new System.Windows.Forms.MenuItem();
            this.menuItemGroupThumbnailsByFolder = new System.Windows.Forms.MenuItem();
            this.menuItemGroupThumbnailsByCategory = new System.Windows.Forms.MenuItem();
            this.menuItemGroupThumbnailsByPeople = new System.Windows.Forms.MenuItem();
            this.menuItemGroupThumbnailsByYear = new System.Windows.Forms.MenuItem();
            this.menuItemGroupThumbnailsByMonth = new System.Windows.Forms.MenuItem();
            this.menuItemSortGroupsBy = new System.Windows.Forms.MenuItem();
            this.menuItemSortGroupByStartingDateAsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortGroupByStartingDateDsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortGroupByEndingDateAsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortGroupByEndingDateDsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortGroupByTitleAsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortGroupByTitleDsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortGroupByNOPAsc = new System.Windows.Forms.MenuItem();
            this.menuItemSortGroupByNOPDsc = new System.Windows.Forms.MenuItem();
            this.menuItemRefreshPhotos = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemSlideShow = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemFinalPanel = new System.Windows.Forms.MenuItem();
            this.menuItemZoomMode = new System.Windows.Forms.MenuItem();
            this.mnuHelp = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.menuItem69 = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.panelCollectionsContainer = new System.Windows.Forms.Panel();
            this.panelCollectionsPanel = new System.Windows.Forms.Panel();
            this.tabControlLV = new System.Windows.Forms.TabControl();
            this.tabSearchResults = new System.Windows.Forms.TabPage();
            this.collapsibleBarSearch = new SharpLibrary.WinControls.CollapsibleBar();
            this.imageListEx1 = new SharpLibrary.WinControls.ImageListEx();
            this.collapsiblePanelFreeText = new SharpLibrary.WinControls.CollapsiblePanel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.panel9 = new System.Windows.Forms.Panel();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnResetSearch = new System.Windows.Forms.Button();
            this.collapsiblePanelFolder = new SharpLibrary.WinControls.CollapsiblePanel();
            this.panelSearchFolder = new System.Windows.Forms.Panel();
            this.panelSearchFolderControl = new System.Windows.Forms.Panel();
            this.panel12 = new System.Windows.Forms.Panel();
            this.btnClearFolder = new System.Windows.Forms.Button();
            this.panel10 = new System.Windows.Forms.Panel();
            this.checkBoxSubfolders = new System.Windows.Forms.CheckBox();
            this.checkShowIndexedFolders = new System.Windows.Forms.CheckBox();
            this.collapsiblePanelPeople = new SharpLibrary.WinControls.CollapsiblePanel();
            this.collapsiblePanelCategories = new SharpLibrary.WinControls.CollapsiblePanel();
            this.collapsiblePanelYear = new SharpLibrary.WinControls.CollapsiblePanel();
            this.collapsiblePanelMonth = new SharpLibrary.WinControls.CollapsiblePanel();
            this.tabAnnotation = new System.Windows.Forms.TabPage();
            this.panel4 = new System.Windows.Forms.Panel();
            this.collapsibleBarAnnotation = new SharpLibrary.WinControls.CollapsibleBar();
            this.collapsiblePanelAnnotationPeople = new SharpLibrary.WinControls.CollapsiblePanel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.lstPeople = new ListViewPeopleAnnotation();
            this.chFirst = new System.Windows.Forms.ColumnHeader();
            this.chLast = new System.Windows.Forms.ColumnHeader();
            this.chNumber = new System.Windows.Forms.ColumnHeader();
            this.chTime = new System.Windows.Forms.ColumnHeader();
            this.chHotKey = new System.Windows.Forms.ColumnHeader();
            this.contextMenuPeople = new System.Windows.Forms.ContextMenu();
            this.menuItemSetPeopleHotkey = new System.Windows.Forms.MenuItem();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPeopleSearch = new System.Windows.Forms.TextBox();
            this.lblPeople = new System.Windows.Forms.Label();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.btnDeleteName = new System.Windows.Forms.Button();
            this.btnEditName = new System.Windows.Forms.Button();
            this.Panel2 = new System.Windows.Forms.Panel();
            this.txtLast = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnCreateName = new System.Windows.Forms.Button();
            this.txtFirst = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.collapsiblePanelAnnotationCategories = new SharpLibrary.WinControls.CollapsiblePanel();
            this.panelCategoryTree = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.btnNewCategory = new System.Windows.Forms.Button();
            this.btnNewNode = new System.Windows.Forms.Button();
            this.Panel3 = new System.Windows.Forms.Panel();
            this.btnMove = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btnCategoryDelete = new System.Windows.Forms.Button();
            this.btnCategoryEdit = new System.Windows.Forms.Button();
            this.ImageListPM = new System.Windows.Forms.ImageList(this.components);
            this.panelLVInfo = new System.Windows.Forms.Panel();
            this.panelLVHeader = new System.Windows.Forms.Panel();
            this.lblCollectionsPanel = new System.Windows.Forms.TextBox();
            this.btnCloseLV = new System.Windows.Forms.Button();
            this.explorerTreeFolder = new ExplorerTreeFolder();
            this.contextMenuSearchPeople = new System.Windows.Forms.ContextMenu();
            this.menuItemDefaultPeopleSearch = new System.Windows.Forms.MenuItem();
            this.menuItemDefaultPeopleSearchAnd = new System.Windows.Forms.MenuItem();
            this.menuItemDefaultPeopleSearchOr = new System.Windows.Forms.MenuItem();
            this.lstSearchPeople = new ListViewPeople();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuSearchCategory = new System.Windows.Forms.ContextMenu();
            this.menuItemDefaultCategorySearch = new System.Windows.Forms.MenuItem();
            this.menuItemDefaultCategorySearchAnd = new System.Windows.Forms.MenuItem();
            this.menuItemDefaultCategorySearchOr = new System.Windows.Forms.MenuItem();
            this.listViewYear = new ListViewYear();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.listViewMonth = new ListViewMonth();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.VSplitterPM = new System.Windows.Forms.Splitter();
            this.panelThumbnailsContainer = new System.Windows.Forms.Panel();
            this.panelThumbnailsPanel = new System.Windows.Forms.Panel();
            this.panelCVHeader = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.lblThumbnailsPanel = new System.Windows.Forms.TextBox();
            this.btnCloseCV = new System.Windows.Forms.Button();
            this.panelToolBarCV = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioScroll = new System.Windows.Forms.RadioButton();
            this.radioZoom = new System.Windows.Forms.RadioButton();
            this.buttonSortGroupBy = new System.Windows.Forms.Button();
            this.contextMenuGroupBy = new System.Windows.Forms.ContextMenu();
            this.menuItemGroupByNone = new System.Windows.Forms.MenuItem();
            this.menuItemGroupByFolder = new System.Windows.Forms.MenuItem();
            this.menuItemGroupByCategory = new System.Windows.Forms.MenuItem();
            this.menuItemGroupByPeople = new System.Windows.Forms.MenuItem();
            this.menuItemGroupByYear = new System.Windows.Forms.MenuItem();
            this.menuItemGroupByMonth = new System.Windows.Forms.MenuItem();
            this.buttonSortBy = new System.Windows.Forms.Button();
            this.contextMenuSortBy = new System.Windows.Forms.ContextMenu();
            this.menuItemDateAsc = new System.Windows.Forms.MenuItem();
            this.menuItemDateDsc = new System.Windows.Forms.MenuItem();
            this.menuItemNameAsc = new System.Windows.Forms.MenuItem();
            this.menuItemNameDsc = new System.Windows.Forms.MenuItem();
            this.menuItemNOPAsc = new System.Windows.Forms.MenuItem();
            this.menuItemNOPDsc = new System.Windows.Forms.MenuItem();
            this.menuItemNOCAsc = new System.Windows.Forms.MenuItem();
            this.menuItemNOCDsc = new System.Windows.Forms.MenuItem();
            this.menuItemAspectRatioAsc = new System.Windows.Forms.MenuItem();
            this.menuItemAspectRatioDsc = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.menuItemEnhancedSorting = new System.Windows.Forms.MenuItem();
            this.buttonGroupBy = new System.Windows.Forms.Button();
            this.btnCVZoomIn = new System.Windows.Forms.Button();
            this.trackBarCVSlider = new System.Windows.Forms.TrackBar();
            this.btnCVZoomOut = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.btnHome = new System.Windows.Forms.Button();
            this.HSplitterPM = new System.Windows.Forms.Splitter();
            this.panelPhotoContainer = new System.Windows.Forms.Panel();
            this.photopanel = new PhotoPanel();
            this.contextMenuCategory = new System.Windows.Forms.ContextMenu();
            this.menuItemMoveCategoryTo = new System.Windows.Forms.MenuItem();
            this.pbPhotoMesa = new System.Windows.Forms.ProgressBar();
            this.timerAutoSave = new System.Windows.Forms.Timer(this.components);
            this.timerSlideShow = new System.Windows.Forms.Timer(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.contextMenuPMImage = new System.Windows.Forms.ContextMenu();
            this.menuItemPMImageFullScreen = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItemPMImageRotateLeft = new System.Windows.Forms.MenuItem();
            this.menuItemPMImageRotateRight = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.menuItemPMImageCaption = new System.Windows.Forms.MenuItem();
            this.menuItemChangeDate = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.menuItemFavorite = new System.Windows.Forms.MenuItem();
            this.menuItemHidden = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.menuItemPMImageOpenFile = new System.Windows.Forms.MenuItem();
            this.menuItemPMImageLocateOnDisk = new System.Windows.Forms.MenuItem();
            this.menuItemPMImageDelete = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.menuItemPMImagePrint = new System.Windows.Forms.MenuItem();
            this.contextMenuSortGroupBy = new System.Windows.Forms.ContextMenu();
            this.menuItemStartingDateAsc = new System.Windows.Forms.MenuItem();
            this.menuItemStartingDateDsc = new System.Windows.Forms.MenuItem();
            this.menuItemEndingDateAsc = new System.Windows.Forms.MenuItem();
            this.menuItemEndingDateDsc = new System.Windows.Forms.MenuItem();
            this.menuItemtitleAsc = new System.Windows.Forms.MenuItem();
            this.menuItemTitleDsc = new System.Windows.Forms.MenuItem();
            this.menuItemNumberOfPhotosAsc = new System.Windows.Forms.MenuItem();
            this.menuItemNumberOfPhotosDsc = new System.Windows.Forms.MenuItem();
            this.contextMenuUnidexFolder = new System.Windows.Forms.ContextMenu();
            this.menuItemAddImageFromFoldersAndSubfolders = new System.Windows.Forms.MenuItem();
            this.menuItem29 = new System.Windows.Forms.MenuItem();
            this.menuItemUnindexFoldersAndSubfolders = new System.Windows.Forms.MenuItem();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.sbpMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpProgress)).BeginInit();
            this.panelCollectionsContainer.SuspendLayout();
            this.panelCollectionsPanel.SuspendLayout();
            this.tabControlLV.SuspendLayout();
            this.tabSearchResults.SuspendLayout();
            this.collapsibleBarSearch.SuspendLayout();
            this.collapsiblePanelFreeText.SuspendLayout();
            this.panel7.SuspendLayout();
            this.collapsiblePanelFolder.SuspendLayout();
            this.panelSearchFolderControl.SuspendLayout();
            this.panel12.SuspendLayout();
            this.panel10.SuspendLayout();
            this.tabAnnotation.SuspendLayout();
            this.panel4.SuspendLayout();
            this.collapsibleBarAnnotation.SuspendLayout();
            this.collapsiblePanelAnnotationPeople.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel5.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.Panel2.SuspendLayout();
            this.collapsiblePanelAnnotationCategories.SuspendLayout();
            this.panel6.SuspendLayout();
            this.Panel3.SuspendLayout();
            this.panelLVHeader.SuspendLayout();
            this.panelThumbnailsContainer.SuspendLayout();
            this.panelCVHeader.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panelToolBarCV.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCVSlider)).BeginInit();
            this.panelPhotoContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusBarPM
            // 
            this.statusBarPM.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.statusBarPM.Location = new System.Drawing.Point(0, 622);
            this.statusBarPM.Name = "statusBarPM";
            this.statusBarPM.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.sbpMessage,
            this.sbpProgress});
            this.statusBarPM.ShowPanels = true;
            this.statusBarPM.Size = new System.Drawing.Size(1068, 24);
            this.statusBarPM.TabIndex = 0;
            // 
            // sbpMessage
            // 
            this.sbpMessage.Icon = ((System.Drawing.Icon)(resources.GetObject("sbpMessage.Icon")));
            this.sbpMessage.Text = "PhotoMesa";
            this.sbpMessage.Width = 300;
            // 
            // sbpProgress
            // 
            this.sbpProgress.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.sbpProgress.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
            this.sbpProgress.Text = "Progress";
            this.sbpProgress.Width = 752;
            // 
            // mainMenuPM
            // 
            this.mainMenuPM.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFile,
            this.mnuEdit,
            this.mnuView,
            this.mnuHelp});
            // 
            // mnuFile
            // 
            this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuOpenFolder,
            this.menuItem7,
            this.mnuNewLibrary,
            this.mnuOpenLibrary,
            this.mnuSaveLibrary,
            this.mnuSaveLibraryAs,
            this.mnuSeparator3,
            this.mnuExportLibrary,
            this.mnuSeparator4,
            this.mnuPageSetup,
            this.mnuPrintPreview,
            this.mnuPrint,
            this.mnuSeparator6,
            this.mnuExit});
            this.mnuFile.Text = "&File";
            // 
            // menuOpenFolder
            // 
            this.menuOpenFolder.Index = 0;
            this.menuOpenFolder.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.menuOpenFolder.Text = "Add &Images From Folders...";
            this.menuOpenFolder.Click += new System.EventHandler(this.menuOpenFolder_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 1;
            this.menuItem7.Text = "-";
            // 
            // mnuNewLibrary
            // 
            this.mnuNewLibrary.Index = 2;
            this.mnuNewLibrary.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.mnuNewLibrary.Text = "&New Library";
            this.mnuNewLibrary.Click += new System.EventHandler(this.mnuNewLibrary_Click);
            // 
            // mnuOpenLibrary
            // 
            this.mnuOpenLibrary.Index = 3;
            this.mnuOpenLibrary.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftO;
            this.mnuOpenLibrary.Text = "&Open Library...";
            this.mnuOpenLibrary.Click += new System.EventHandler(this.mnuOpenLibrary_Click);
            // 
            // mnuSaveLibrary
            // 
            this.mnuSaveLibrary.Index = 4;
            this.mnuSaveLibrary.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.mnuSaveLibrary.Text = "&Save Library";
            this.mnuSaveLibrary.Click += new System.EventHandler(this.mnuSaveLibrary_Click);
            // 
            // mnuSaveLibraryAs
            // 
            this.mnuSaveLibraryAs.Index = 5;
            this.mnuSaveLibraryAs.Text = "Save Library &As...";
            this.mnuSaveLibraryAs.Click += new System.EventHandler(this.mnuSaveLibraryAs_Click);
            // 
            // mnuSeparator3
            // 
            this.mnuSeparator3.Index = 6;
            this.mnuSeparator3.Text = "-";
            // 
            // mnuExportLibrary
            // 
            this.mnuExportLibrary.Index = 7;
            this.mnuExportLibrary.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuExportEmail,
            this.mnuExportWeb});
            this.mnuExportLibrary.Text = "Export Images";
            this.mnuExportLibrary.Visible = false;
            // 
            // mnuExportEmail
            // 
            this.mnuExportEmail.Index = 0;
            this.mnuExportEmail.Text = "Email";
            this.mnuExportEmail.Visible = false;
            // 
            // mnuExportWeb
            // 
            this.mnuExportWeb.Index = 1;
            this.mnuExportWeb.Text = "Web";
            this.mnuExportWeb.Click += new System.EventHandler(this.mnuExportWeb_Click);
            // 
            // mnuSeparator4
            // 
            this.mnuSeparator4.Index = 8;
            this.mnuSeparator4.Text = "-";
            this.mnuSeparator4.Visible = false;
            // 
            // mnuPageSetup
            // 
            this.mnuPageSetup.Enabled = false;
            this.mnuPageSetup.Index = 9;
            this.mnuPageSetup.Text = "Page Setup";
            this.mnuPageSetup.Visible = false;
            // 
            // mnuPrintPreview
            // 
            this.mnuPrintPreview.Enabled = false;
            this.mnuPrintPreview.Index = 10;
            this.mnuPrintPreview.Text = "Print Preview";
            this.mnuPrintPreview.Visible = false;
            // 
            // mnuPrint
            // 
            this.mnuPrint.Enabled = false;
            this.mnuPrint.Index = 11;
            this.mnuPrint.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            this.mnuPrint.Text = "Print";
            this.mnuPrint.Visible = false;
            // 
            // mnuSeparator6
            // 
            this.mnuSeparator6.Index = 12;
            this.mnuSeparator6.Text = "-";
            this.mnuSeparator6.Visible = false;
            // 
            // mnuExit
            // 
            this.mnuExit.Index = 13;
            this.mnuExit.Text = "E&xit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Index = 1;
            this.mnuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuRotateLeft,
            this.mnuRotateRight,
            this.menuItem17,
            this.menuItemEditSelectAll,
            this.menuItemEditUnselectAll,
            this.menuItem31,
            this.menuItemEditOpenFile,
            this.menuItemEditLocateOnDIsk,
            this.menuItemEditDeletePhotosFromLibrary,
            this.menuItem30,
            this.menuItemProperties});
            this.mnuEdit.Text = "&Edit";
            // 
            // mnuRotateLeft
            // 
            this.mnuRotateLeft.Index = 0;
            this.mnuRotateLeft.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
            this.mnuRotateLeft.Text = "Rotate &Left";
            this.mnuRotateLeft.Click += new System.EventHandler(this.mnuRotateLeft_Click);
            // 
            // mnuRotateRight
            // 
            this.mnuRotateRight.Index = 1;
            this.mnuRotateRight.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
            this.mnuRotateRight.Text = "Rotate &Right";
            this.mnuRotateRight.Click += new System.EventHandler(this.mnuRotateRight_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 2;
            this.menuItem17.Text = "-";
            // 
            // menuItemEditSelectAll
            // 
            this.menuItemEditSelectAll.Index = 3;
            this.menuItemEditSelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
            this.menuItemEditSelectAll.Text = "Select &All";
            this.menuItemEditSelectAll.Click += new System.EventHandler(this.menuItemEditSelectAll_Click);
            // 
            // menuItemEditUnselectAll
            // 
            this.menuItemEditUnselectAll.Index = 4;
            this.menuItemEditUnselectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
            this.menuItemEditUnselectAll.Text = "&Unselect All";
            this.menuItemEditUnselectAll.Click += new System.EventHandler(this.menuItemEditUnselectAll_Click);
            // 
            // menuItem31
            // 
            this.menuItem31.Index = 5;
            this.menuItem31.Text = "-";
            // 
            // menuItemEditOpenFile
            // 
            this.menuItemEditOpenFile.Index = 6;
            this.menuItemEditOpenFile.Text = "&Open File";
            this.menuItemEditOpenFile.Click += new System.EventHandler(this.menuItemEditOpenFile_Click);
            // 
            // menuItemEditLocateOnDIsk
            // 
            this.menuItemEditLocateOnDIsk.Index = 7;
            this.menuItemEditLocateOnDIsk.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftL;
            this.menuItemEditLocateOnDIsk.Text = "Lo&cate on Disk";
            this.menuItemEditLocateOnDIsk.Click += new System.EventHandler(this.menuItemEditLocateOnDIsk_Click);
            // 
            // menuItemEditDeletePhotosFromLibrary
            // 
            this.menuItemEditDeletePhotosFromLibrary.Index = 8;
            this.menuItemEditDeletePhotosFromLibrary.Shortcut = System.Windows.Forms.Shortcut.ShiftDel;
            this.menuItemEditDeletePhotosFromLibrary.Text = "&Delete from Disk";
            this.menuItemEditDeletePhotosFromLibrary.Click += new System.EventHandler(this.menuItemEditDeletePhotosFromLibrary_Click);
            // 
            // menuItem30
            // 
            this.menuItem30.Index = 9;
            this.menuItem30.Text = "-";
            // 
            // menuItemProperties
            // 
            this.menuItemProperties.Index = 10;
            this.menuItemProperties.Text = "&Preferences...";
            this.menuItemProperties.Click += new System.EventHandler(this.menuItemProperty_Click);
            // 
            // mnuView
            // 
            this.mnuView.Index = 2;
            this.mnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuCollectionsPanel,
            this.mnuThumbnailsPanel,
            this.mnuPhotoPanel,
            this.menuItemPhotoInfoPanel,
            this.menuItemPhotoMesaStyles,
            this.menuItem2,
            this.menuItemShowAllPhotos,
            this.menuItemShowUnhiddenPhotos,
            this.menuItemShowRepresentativePhotos,
            this.menuItemShowFavoritePhotosOnly,
            this.menuItem27,
            this.mnuNextPhoto,
            this.mnuPreviousPhoto,
            this.menuItem1,
            this.menuItemSortThumbnailsBy,
            this.menuItemGroupThumbnailsBy,
            this.menuItemSortGroupsBy,
            this.menuItemRefreshPhotos,
            this.menuItem5,
            this.menuItemSlideShow,
            this.menuItem3,
            this.menuItemFinalPanel,
            this.menuItemZoomMode});
            this.mnuView.Text = "&View";
            this.mnuView.Click += new System.EventHandler(this.mnuView_Click);
            // 
            // mnuCollectionsPanel
            // 
            this.mnuCollectionsPanel.Checked = true;
            this.mnuCollectionsPanel.Index = 0;
            this.mnuCollectionsPanel.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
            this.mnuCollectionsPanel.Text = "&Find/Annotate Panel";
            this.mnuCollectionsPanel.Click += new System.EventHandler(this.mnuCollectionsPanel_Click);
            // 
            // mnuThumbnailsPanel
            // 
            this.mnuThumbnailsPanel.Checked = true;
            this.mnuThumbnailsPanel.Index = 1;
            this.mnuThumbnailsPanel.Shortcut = System.Windows.Forms.Shortcut.CtrlT;
            this.mnuThumbnailsPanel.Text = "&Thumbnails Panel";
            this.mnuThumbnailsPanel.Click += new System.EventHandler(this.mnuThumbnailsPanel_Click);
            // 
            // mnuPhotoPanel
            // 
            this.mnuPhotoPanel.Checked = true;
            this.mnuPhotoPanel.Index = 2;
            this.mnuPhotoPanel.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftP;
            this.mnuPhotoPanel.Text = "&Photo Panel";
            this.mnuPhotoPanel.Click += new System.EventHandler(this.mnuPhotoPanel_Click);
            // 
            // menuItemPhotoInfoPanel
            // 
            this.menuItemPhotoInfoPanel.Checked = true;
            this.menuItemPhotoInfoPanel.Index = 3;
            this.menuItemPhotoInfoPanel.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
            this.menuItemPhotoInfoPanel.Text = "Photo &Info Panel";
            this.menuItemPhotoInfoPanel.Click += new System.EventHandler(this.menuItemPhotoInfoPanel_Click);
            // 
            // menuItemPhotoMesaStyles
            // 
            this.menuItemPhotoMesaStyles.Index = 4;
            this.menuItemPhotoMesaStyles.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem6,
            this.menuItem22,
            this.menuItem8});
            this.menuItemPhotoMesaStyles.Text = "Panel Pre&sets";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 0;
            this.menuItem6.Shortcut = System.Windows.Forms.Shortcut.Ctrl1;
            this.menuItem6.Text = "&Thumbnails Only";
            this.menuItem6.Click += new System.EventHandler(this.menuItemChangeWindows_Click);
            // 
            // menuItem22
            // 
            this.menuItem22.Index = 1;
            this.menuItem22.Shortcut = System.Windows.Forms.Shortcut.Ctrl2;
            this.menuItem22.Text = "Search + Thumbnails(&Zoom)";
            this.menuItem22.Click += new System.EventHandler(this.menuItemChangeWindows_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 2;
            this.menuItem8.Shortcut = System.Windows.Forms.Shortcut.Ctrl3;
            this.menuItem8.Text = "Search + Thumbnails(&Scroll) + Photo";
            this.menuItem8.Click += new System.EventHandler(this.menuItemChangeWindows_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 5;
            this.menuItem2.Text = "-";
            // 
            // menuItemShowAllPhotos
            // 
            this.menuItemShowAllPhotos.Index = 6;
            this.menuItemShowAllPhotos.RadioCheck = true;
            this.menuItemShowAllPhotos.Shortcut = System.Windows.Forms.Shortcut.CtrlShift1;
            this.menuItemShowAllPhotos.Text = "&All Photos (Favorite + Normal + Hidden)";
            this.menuItemShowAllPhotos.Click += new System.EventHandler(this.menuItemShowPhotos_Click);
            // 
            // menuItemShowUnhiddenPhotos
            // 
            this.menuItemShowUnhiddenPhotos.Index = 7;
            this.menuItemShowUnhiddenPhotos.RadioCheck = true;
            this.menuItemShowUnhiddenPhotos.Shortcut = System.Windows.Forms.Shortcut.CtrlShift2;
            this.menuItemShowUnhiddenPhotos.Text = "&Unhidden Photos (Favorite + Normal)";
            this.menuItemShowUnhiddenPhotos.Click += new System.EventHandler(this.menuItemShowPhotos_Click);
            // 
            // menuItemShowRepresentativePhotos
            // 
            this.menuItemShowRepresentativePhotos.Index = 8;
            this.menuItemShowRepresentativePhotos.RadioCheck = true;
            this.menuItemShowRepresentativePhotos.Shortcut = System.Windows.Forms.Shortcut.CtrlShift3;
            this.menuItemShowRepresentativePhotos.Text = "&Representative Photos (Favorite + Normal)";
            this.menuItemShowRepresentativePhotos.Click += new System.EventHandler(this.menuItemShowPhotos_Click);
            // 
            // menuItemShowFavoritePhotosOnly
            // 
            this.menuItemShowFavoritePhotosOnly.Index = 9;
            this.menuItemShowFavoritePhotosOnly.RadioCheck = true;
            this.menuItemShowFavoritePhotosOnly.Shortcut = System.Windows.Forms.Shortcut.CtrlShift4;
            this.menuItemShowFavoritePhotosOnly.Text = "Fa&vorite Photos Only (Favorite)";
            this.menuItemShowFavoritePhotosOnly.Click += new System.EventHandler(this.menuItemShowPhotos_Click);
            // 
            // menuItem27
            // 
            this.menuItem27.Index = 10;
            this.menuItem27.Text = "-";
            // 
            // mnuNextPhoto
            // 
            this.mnuNextPhoto.Index = 11;
            this.mnuNextPhoto.Shortcut = System.Windows.Forms.Shortcut.F12;
            this.mnuNextPhoto.Text = "&Next Photo";
            this.mnuNextPhoto.Click += new System.EventHandler(this.mnuNextPhoto_Click);
            // 
            // mnuPreviousPhoto
            // 
            this.mnuPreviousPhoto.Index = 12;
            this.mnuPreviousPhoto.Shortcut = System.Windows.Forms.Shortcut.F11;
            this.mnuPreviousPhoto.Text = "Pr&evious Photo";
            this.mnuPreviousPhoto.Click += new System.EventHandler(this.mnuPreviousPhoto_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 13;
            this.menuItem1.Text = "-";
            // 
            // menuItemSortThumbnailsBy
            // 
            this.menuItemSortThumbnailsBy.Index = 14;
            this.menuItemSortThumbnailsBy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSortByDateAsc,
            this.menuItemSortByDateDsc,
            this.menuItemSortByFileNameAsc,
            this.menuItemSortByFileNameDsc,
            this.menuItemSortByNOPAsc,
            this.menuItemSortByNOPDsc,
            this.menuItemSortByNOCAsc,
            this.menuItemSortByNOCDsc,
            this.menuItemSortByAspectRatioAsc,
            this.menuItemSortByAspectRatioDsc});
            this.menuItemSortThumbnailsBy.Text = "&Sort Thumbnails By";
            // 
            // menuItemSortByDateAsc
            // 
            this.menuItemSortByDateAsc.Index = 0;
            this.menuItemSortByDateAsc.RadioCheck = true;
            this.menuItemSortByDateAsc.Text = "&Date (Oldest First)";
            this.menuItemSortByDateAsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemSortByDateDsc
            // 
            this.menuItemSortByDateDsc.Index = 1;
            this.menuItemSortByDateDsc.RadioCheck = true;
            this.menuItemSortByDateDsc.Text = "Date (&Newest First)";
            this.menuItemSortByDateDsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemSortByFileNameAsc
            // 
            this.menuItemSortByFileNameAsc.Index = 2;
            this.menuItemSortByFileNameAsc.RadioCheck = true;
            this.menuItemSortByFileNameAsc.Text = "&File Name (A to Z)";
            this.menuItemSortByFileNameAsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemSortByFileNameDsc
            // 
            this.menuItemSortByFileNameDsc.Index = 3;
            this.menuItemSortByFileNameDsc.RadioCheck = true;
            this.menuItemSortByFileNameDsc.Text = "File Name (&Z to A)";
            this.menuItemSortByFileNameDsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemSortByNOPAsc
            // 
            this.menuItemSortByNOPAsc.Index = 4;
            this.menuItemSortByNOPAsc.RadioCheck = true;
            this.menuItemSortByNOPAsc.Text = "&Number of People (Smallest First)";
            this.menuItemSortByNOPAsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemSortByNOPDsc
            // 
            this.menuItemSortByNOPDsc.Index = 5;
            this.menuItemSortByNOPDsc.RadioCheck = true;
            this.menuItemSortByNOPDsc.Text = "Number of People (&Biggest First)";
            this.menuItemSortByNOPDsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemSortByNOCAsc
            // 
            this.menuItemSortByNOCAsc.Index = 6;
            this.menuItemSortByNOCAsc.RadioCheck = true;
            this.menuItemSortByNOCAsc.Text = "Number of &Categories (Smallest First)";
            this.menuItemSortByNOCAsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemSortByNOCDsc
            // 
            this.menuItemSortByNOCDsc.Index = 7;
            this.menuItemSortByNOCDsc.RadioCheck = true;
            this.menuItemSortByNOCDsc.Text = "Number of Cate&gories (Biggest First)";
            this.menuItemSortByNOCDsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemSortByAspectRatioAsc
            // 
            this.menuItemSortByAspectRatioAsc.Index = 8;
            this.menuItemSortByAspectRatioAsc.Text = "&Aspect Ratio (Portrait to Landscape)";
            this.menuItemSortByAspectRatioAsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemSortByAspectRatioDsc
            // 
            this.menuItemSortByAspectRatioDsc.Index = 9;
            this.menuItemSortByAspectRatioDsc.Text = "Aspect Ratio (&Landscape to Portrait)";
            this.menuItemSortByAspectRatioDsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemGroupThumbnailsBy
            // 
            this.menuItemGroupThumbnailsBy.Index = 15;
            this.menuItemGroupThumbnailsBy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemGroupThumbnailsByNone,
            this.menuItemGroupThumbnailsByFolder,
            this.menuItemGroupThumbnailsByCategory,
            this.menuItemGroupThumbnailsByPeople,
            this.menuItemGroupThumbnailsByYear,
            this.menuItemGroupThumbnailsByMonth});
            this.menuItemGroupThumbnailsBy.Text = "&Group Thumbnails By";
            this.menuItemGroupThumbnailsBy.Popup += new System.EventHandler(this.menuItemGroupThumbnailsBy_Popup);
            // 
            // menuItemGroupThumbnailsByNone
            // 
            this.menuItemGroupThumbnailsByNone.Index = 0;
            this.menuItemGroupThumbnailsByNone.RadioCheck = true;
            this.menuItemGroupThumbnailsByNone.Text = "&None";
            this.menuItemGroupThumbnailsByNone.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemGroupThumbnailsByFolder
            // 
            this.menuItemGroupThumbnailsByFolder.Index = 1;
            this.menuItemGroupThumbnailsByFolder.RadioCheck = true;
            this.menuItemGroupThumbnailsByFolder.Text = "&Folder";
            this.menuItemGroupThumbnailsByFolder.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemGroupThumbnailsByCategory
            // 
            this.menuItemGroupThumbnailsByCategory.Index = 2;
            this.menuItemGroupThumbnailsByCategory.RadioCheck = true;
            this.menuItemGroupThumbnailsByCategory.Text = "&Category";
            this.menuItemGroupThumbnailsByCategory.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemGroupThumbnailsByPeople
            // 
            this.menuItemGroupThumbnailsByPeople.Index = 3;
            this.menuItemGroupThumbnailsByPeople.RadioCheck = true;
            this.menuItemGroupThumbnailsByPeople.Text = "&People";
            this.menuItemGroupThumbnailsByPeople.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemGroupThumbnailsByYear
            // 
            this.menuItemGroupThumbnailsByYear.Index = 4;
            this.menuItemGroupThumbnailsByYear.RadioCheck = true;
            this.menuItemGroupThumbnailsByYear.Text = "&Year";
            this.menuItemGroupThumbnailsByYear.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemGroupThumbnailsByMonth
            // 
            this.menuItemGroupThumbnailsByMonth.Index = 5;
            this.menuItemGroupThumbnailsByMonth.RadioCheck = true;
            this.menuItemGroupThumbnailsByMonth.Text = "&Month";
            this.menuItemGroupThumbnailsByMonth.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemSortGroupsBy
            // 
            this.menuItemSortGroupsBy.Index = 16;
            this.menuItemSortGroupsBy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSortGroupByStartingDateAsc,
            this.menuItemSortGroupByStartingDateDsc,
            this.menuItemSortGroupByEndingDateAsc,
            this.menuItemSortGroupByEndingDateDsc,
            this.menuItemSortGroupByTitleAsc,
            this.menuItemSortGroupByTitleDsc,
            this.menuItemSortGroupByNOPAsc,
            this.menuItemSortGroupByNOPDsc});
            this.menuItemSortGroupsBy.Text = "Sort Gr&oups By";
            // 
            // menuItemSortGroupByStartingDateAsc
            // 
            this.menuItemSortGroupByStartingDateAsc.Index = 0;
            this.menuItemSortGroupByStartingDateAsc.Text = "&Starting Date (Oldest First)";
            this.menuItemSortGroupByStartingDateAsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemSortGroupByStartingDateDsc
            // 
            this.menuItemSortGroupByStartingDateDsc.Index = 1;
            this.menuItemSortGroupByStartingDateDsc.Text = "Starting &Date (Newest First)";
            this.menuItemSortGroupByStartingDateDsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemSortGroupByEndingDateAsc
            // 
            this.menuItemSortGroupByEndingDateAsc.Index = 2;
            this.menuItemSortGroupByEndingDateAsc.Text = "&Ending Date (Oldest First)";
            this.menuItemSortGroupByEndingDateAsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemSortGroupByEndingDateDsc
            // 
            this.menuItemSortGroupByEndingDateDsc.Index = 3;
            this.menuItemSortGroupByEndingDateDsc.Text = "E&nding Date (Newest First)";
            this.menuItemSortGroupByEndingDateDsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemSortGroupByTitleAsc
            // 
            this.menuItemSortGroupByTitleAsc.Index = 4;
            this.menuItemSortGroupByTitleAsc.Text = "&Title (A to Z)";
            this.menuItemSortGroupByTitleAsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemSortGroupByTitleDsc
            // 
            this.menuItemSortGroupByTitleDsc.Index = 5;
            this.menuItemSortGroupByTitleDsc.Text = "T&itle (Z to A)";
            this.menuItemSortGroupByTitleDsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemSortGroupByNOPAsc
            // 
            this.menuItemSortGroupByNOPAsc.Index = 6;
            this.menuItemSortGroupByNOPAsc.Text = "&Number of Photos (Smallest First)";
            this.menuItemSortGroupByNOPAsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemSortGroupByNOPDsc
            // 
            this.menuItemSortGroupByNOPDsc.Index = 7;
            this.menuItemSortGroupByNOPDsc.Text = "N&umber Photos (Largest First)";
            this.menuItemSortGroupByNOPDsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemRefreshPhotos
            // 
            this.menuItemRefreshPhotos.Index = 17;
            this.menuItemRefreshPhotos.Text = "Refres&h Thumbnails";
            this.menuItemRefreshPhotos.Click += new System.EventHandler(this.menuItemPMImageRefresh_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 18;
            this.menuItem5.Text = "-";
            // 
            // menuItemSlideShow
            // 
            this.menuItemSlideShow.Index = 19;
            this.menuItemSlideShow.Text = "Show S&lide Show of Selected Photos";
            this.menuItemSlideShow.Click += new System.EventHandler(this.menuItemSlideShow_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 20;
            this.menuItem3.Text = "-";
            // 
            // menuItemFinalPanel
            // 
            this.menuItemFinalPanel.Index = 21;
            this.menuItemFinalPanel.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftF;
            this.menuItemFinalPanel.Text = "Fin&d/Annotate";
            this.menuItemFinalPanel.Click += new System.EventHandler(this.menuItemFinalPanel_Click);
            // 
            // menuItemZoomMode
            // 
            this.menuItemZoomMode.Index = 22;
            this.menuItemZoomMode.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftZ;
            this.menuItemZoomMode.Text = "&Zoom/Scroll";
            this.menuItemZoomMode.Click += new System.EventHandler(this.menuItemZoomMode_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.Index = 3;
            this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemHelp,
            this.menuItem69,
            this.menuItemAbout});
            this.mnuHelp.Text = "&Help";
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Index = 0;
            this.menuItemHelp.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.menuItemHelp.Text = "&Contents...";
            this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
            // 
            // menuItem69
            // 
            this.menuItem69.Index = 1;
            this.menuItem69.Text = "-";
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Index = 2;
            this.menuItemAbout.Text = "&About PhotoMesa ...";
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
            // 
            // panelCollectionsContainer
            // 
            this.panelCollectionsContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelCollectionsContainer.Controls.Add(this.panelCollectionsPanel);
            this.panelCollectionsContainer.Controls.Add(this.panelLVHeader);
            this.panelCollectionsContainer.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelCollectionsContainer.Location = new System.Drawing.Point(0, 0);
            this.panelCollectionsContainer.Name = "panelCollectionsContainer";
            this.panelCollectionsContainer.Size = new System.Drawing.Size(360, 622);
            this.panelCollectionsContainer.TabIndex = 9;
            this.panelCollectionsContainer.Resize += new System.EventHandler(this.panelCollectionsContainer_Resize);
            // 
            // panelCollectionsPanel
            // 
            this.panelCollectionsPanel.AllowDrop = true;
            this.panelCollectionsPanel.BackColor = System.Drawing.SystemColors.Info;
            this.panelCollectionsPanel.Controls.Add(this.tabControlLV);
            this.panelCollectionsPanel.Controls.Add(this.panelLVInfo);
            this.panelCollectionsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCollectionsPanel.Location = new System.Drawing.Point(0, 22);
            this.panelCollectionsPanel.Name = "panelCollectionsPanel";
            this.panelCollectionsPanel.Size = new System.Drawing.Size(356, 596);
            this.panelCollectionsPanel.TabIndex = 3;
            // 
            // tabControlLV
            // 
            this.tabControlLV.Controls.Add(this.tabSearchResults);
            this.tabControlLV.Controls.Add(this.tabAnnotation);
            this.tabControlLV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlLV.ImageList = this.ImageListPM;
            this.tabControlLV.ItemSize = new System.Drawing.Size(42, 19);
            this.tabControlLV.Location = new System.Drawing.Point(0, 0);
            this.tabControlLV.Name = "tabControlLV";
            this.tabControlLV.SelectedIndex = 0;
            this.tabControlLV.ShowToolTips = true;
            this.tabControlLV.Size = new System.Drawing.Size(356, 596);
            this.tabControlLV.TabIndex = 0;
            this.tabControlLV.SelectedIndexChanged += new System.EventHandler(this.tabControlLV_SelectedIndexChanged);
            // 
            // tabSearchResults
            // 
            this.tabSearchResults.BackColor = System.Drawing.SystemColors.Info;
            this.tabSearchResults.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tabSearchResults.Controls.Add(this.collapsibleBarSearch);
            this.tabSearchResults.Location = new System.Drawing.Point(4, 23);
            this.tabSearchResults.Name = "tabSearchResults";
            this.tabSearchResults.Size = new System.Drawing.Size(348, 569);
            this.tabSearchResults.TabIndex = 1;
            this.tabSearchResults.Text = "Find";
            this.tabSearchResults.ToolTipText = "Find Photos";
            // 
            // collapsibleBarSearch
            // 
            this.collapsibleBarSearch.Cursor = System.Windows.Forms.Cursors.Default;
            this.collapsibleBarSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.collapsibleBarSearch.FirstPanelTopMargin = 20;
            this.collapsibleBarSearch.ImageList = this.imageListEx1;
            this.collapsibleBarSearch.Location = new System.Drawing.Point(0, 0);
            this.collapsibleBarSearch.Name = "collapsibleBarSearch";
            this.collapsibleBarSearch.PanelLeftMargin = 5;
            this.collapsibleBarSearch.PanelResizeMode = SharpLibrary.WinControls.CollapsiblePanelResizeMode.Full;
            this.collapsibleBarSearch.PanelRightMargin = 5;
            this.collapsibleBarSearch.Panels.AddRange(new SharpLibrary.WinControls.CollapsiblePanel[] {
            this.collapsiblePanelFreeText,
            this.collapsiblePanelFolder,
            this.collapsiblePanelPeople,
            this.collapsiblePanelCategories,
            this.collapsiblePanelYear,
            this.collapsiblePanelMonth});
            this.collapsibleBarSearch.PanelTopMargin = 10;
            this.collapsibleBarSearch.Size = new System.Drawing.Size(346, 567);
            this.collapsibleBarSearch.TabIndex = 0;
            this.collapsibleBarSearch.Text = "collapsibleBar2";
            this.collapsibleBarSearch.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.collapsibleBarSearch.VerticalScrollBar.BackColor = System.Drawing.SystemColors.Highlight;
            this.collapsibleBarSearch.VerticalScrollBar.GripperDarkColor = System.Drawing.SystemColors.Highlight;
            this.collapsibleBarSearch.VerticalScrollBar.GripperLightColor = System.Drawing.SystemColors.ControlLight;
            this.collapsibleBarSearch.VerticalScrollBar.HoverColor = System.Drawing.SystemColors.ControlLight;
            this.collapsibleBarSearch.VerticalScrollBar.LargeChange = 1;
            this.collapsibleBarSearch.VerticalScrollBar.Location = new System.Drawing.Point(329, 0);
            this.collapsibleBarSearch.VerticalScrollBar.Maximum = 513;
            this.collapsibleBarSearch.VerticalScrollBar.Name = "";
            this.collapsibleBarSearch.VerticalScrollBar.PressedColor = System.Drawing.SystemColors.Highlight;
            this.collapsibleBarSearch.VerticalScrollBar.Size = new System.Drawing.Size(17, 567);
            this.collapsibleBarSearch.VerticalScrollBar.SmallChange = 16;
            this.collapsibleBarSearch.VerticalScrollBar.Style = SharpLibrary.WinControls.ScrollBarExStyle.Classic;
            this.collapsibleBarSearch.VerticalScrollBar.TabIndex = 0;
            this.collapsibleBarSearch.VerticalScrollBar.TabStop = false;
            this.collapsibleBarSearch.VerticalScrollBar.Visible = false;
            this.collapsibleBarSearch.VisualStyle = SharpLibrary.WinControls.VisualStyle.Office2003;
            // 
            // imageListEx1
            // 
            this.imageListEx1.Images.AddRange(new System.Drawing.Image[] {
            ((System.Drawing.Image)(resources.GetObject("imageListEx1.Images"))),
            ((System.Drawing.Image)(resources.GetObject("imageListEx1.Images1"))),
            ((System.Drawing.Image)(resources.GetObject("imageListEx1.Images2"))),
            ((System.Drawing.Image)(resources.GetObject("imageListEx1.Images3"))),
            ((System.Drawing.Image)(resources.GetObject("imageListEx1.Images4"))),
            ((System.Drawing.Image)(resources.GetObject("imageListEx1.Images5"))),
            ((System.Drawing.Image)(resources.GetObject("imageListEx1.Images6")))});
            this.imageListEx1.ImageSize = new System.Drawing.Size(32, 32);
            // 
            // collapsiblePanelFreeText
            // 
            this.collapsiblePanelFreeText.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.collapsiblePanelFreeText.Controls.Add(this.panel7);
            this.collapsiblePanelFreeText.ExpandedHeight = 26;
            this.collapsiblePanelFreeText.FixedHeightPanel = true;
            this.collapsiblePanelFreeText.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.collapsiblePanelFreeText.ImageIndex = 5;
            this.collapsiblePanelFreeText.Location = new System.Drawing.Point(6, 35);
            this.collapsiblePanelFreeText.Name = "collapsiblePanelFreeText";
            this.collapsiblePanelFreeText.SelectedImageIndex = 5;
            this.collapsiblePanelFreeText.Size = new System.Drawing.Size(334, 26);
            this.collapsiblePanelFreeText.TabIndex = 1;
            this.collapsiblePanelFreeText.TitleText = "Free Text";
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.panel7.Controls.Add(this.txtSearch);
            this.panel7.Controls.Add(this.label7);
            this.panel7.Controls.Add(this.panel9);
            this.panel7.Controls.Add(this.btnSearch);
            this.panel7.Controls.Add(this.btnResetSearch);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel7.DockPadding.Bottom = 1;
            this.panel7.DockPadding.Left = 1;
            this.panel7.DockPadding.Right = 1;
            this.panel7.DockPadding.Top = 1;
            this.panel7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.panel7.Location = new System.Drawing.Point(0, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(334, 26);
            this.panel7.TabIndex = 5;
            // 
            // txtSearch
            // 
            this.txtSearch.AllowDrop = true;
            this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F);
            this.txtSearch.Location = new System.Drawing.Point(40, 1);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(168, 24);
            this.txtSearch.TabIndex = 1;
            this.txtSearch.Text = "";
            this.txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyDown);
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Dock = System.Windows.Forms.DockStyle.Left;
            this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label7.Location = new System.Drawing.Point(1, 1);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(39, 24);
            this.label7.TabIndex = 6;
            this.label7.Text = "Find:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel9
            // 
            this.panel9.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel9.Location = new System.Drawing.Point(208, 1);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(14, 24);
            this.panel9.TabIndex = 5;
            // 
            // btnSearch
            // 
            this.btnSearch.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSearch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSearch.Location = new System.Drawing.Point(222, 1);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(56, 24);
            this.btnSearch.TabIndex = 3;
            this.btnSearch.Text = "Go";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnResetSearch
            // 
            this.btnResetSearch.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnResetSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnResetSearch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnResetSearch.Location = new System.Drawing.Point(278, 1);
            this.btnResetSearch.Name = "btnResetSearch";
            this.btnResetSearch.Size = new System.Drawing.Size(55, 24);
            this.btnResetSearch.TabIndex = 4;
            this.btnResetSearch.Text = "Clear All";
            this.btnResetSearch.Click += new System.EventHandler(this.btnResetSearch_Click);
            // 
            // collapsiblePanelFolder
            // 
            this.collapsiblePanelFolder.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.collapsiblePanelFolder.Controls.Add(this.panelSearchFolder);
            this.collapsiblePanelFolder.Controls.Add(this.panelSearchFolderControl);
            this.collapsiblePanelFolder.ExpandedHeight = 148;
            this.collapsiblePanelFolder.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.collapsiblePanelFolder.ImageIndex = 0;
            this.collapsiblePanelFolder.Location = new System.Drawing.Point(6, 96);
            this.collapsiblePanelFolder.Name = "collapsiblePanelFolder";
            this.collapsiblePanelFolder.SelectedImageIndex = 0;
            this.collapsiblePanelFolder.Size = new System.Drawing.Size(334, 148);
            this.collapsiblePanelFolder.TabIndex = 0;
            this.collapsiblePanelFolder.TitleText = "collapsiblePanelFolder";
            // 
            // panelSearchFolder
            // 
            this.panelSearchFolder.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.panelSearchFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSearchFolder.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.panelSearchFolder.Location = new System.Drawing.Point(0, 0);
            this.panelSearchFolder.Name = "panelSearchFolder";
            this.panelSearchFolder.Size = new System.Drawing.Size(334, 116);
            this.panelSearchFolder.TabIndex = 1;
            // 
            // panelSearchFolderControl
            // 
            this.panelSearchFolderControl.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.panelSearchFolderControl.Controls.Add(this.panel12);
            this.panelSearchFolderControl.Controls.Add(this.panel10);
            this.panelSearchFolderControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelSearchFolderControl.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.panelSearchFolderControl.Location = new System.Drawing.Point(0, 116);
            this.panelSearchFolderControl.Name = "panelSearchFolderControl";
            this.panelSearchFolderControl.Size = new System.Drawing.Size(334, 32);
            this.panelSearchFolderControl.TabIndex = 2;
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.btnClearFolder);
            this.panel12.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel12.DockPadding.All = 3;
            this.panel12.Location = new System.Drawing.Point(246, 0);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(88, 32);
            this.panel12.TabIndex = 3;
            // 
            // btnClearFolder
            // 
            this.btnClearFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnClearFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnClearFolder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnClearFolder.Location = new System.Drawing.Point(3, 3);
            this.btnClearFolder.Name = "btnClearFolder";
            this.btnClearFolder.Size = new System.Drawing.Size(82, 26);
            this.btnClearFolder.TabIndex = 1;
            this.btnClearFolder.Text = "Clear Folders";
            this.btnClearFolder.Click += new System.EventHandler(this.btnClearFolder_Click);
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.checkBoxSubfolders);
            this.panel10.Controls.Add(this.checkShowIndexedFolders);
            this.panel10.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel10.Location = new System.Drawing.Point(0, 0);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(176, 32);
            this.panel10.TabIndex = 2;
            // 
            // checkBoxSubfolders
            // 
            this.checkBoxSubfolders.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.checkBoxSubfolders.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.checkBoxSubfolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxSubfolders.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.checkBoxSubfolders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxSubfolders.Location = new System.Drawing.Point(0, 16);
            this.checkBoxSubfolders.Name = "checkBoxSubfolders";
            this.checkBoxSubfolders.Size = new System.Drawing.Size(176, 16);
            this.checkBoxSubfolders.TabIndex = 1;
            this.checkBoxSubfolders.Text = "Select/Deselect Sub-folders";
            // 
            // checkShowIndexedFolders
            // 
            this.checkShowIndexedFolders.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.checkShowIndexedFolders.Checked = true;
            this.checkShowIndexedFolders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkShowIndexedFolders.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkShowIndexedFolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkShowIndexedFolders.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.checkShowIndexedFolders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkShowIndexedFolders.Location = new System.Drawing.Point(0, 0);
            this.checkShowIndexedFolders.Name = "checkShowIndexedFolders";
            this.checkShowIndexedFolders.Size = new System.Drawing.Size(176, 16);
            this.checkShowIndexedFolders.TabIndex = 0;
            this.checkShowIndexedFolders.Text = "Show Indexed Folders Only";
            this.checkShowIndexedFolders.CheckedChanged += new System.EventHandler(this.checkShowIndexedFolders_CheckedChanged);
            // 
            // collapsiblePanelPeople
            // 
            this.collapsiblePanelPeople.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.collapsiblePanelPeople.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.collapsiblePanelPeople.ImageIndex = 1;
            this.collapsiblePanelPeople.Location = new System.Drawing.Point(6, 279);
            this.collapsiblePanelPeople.Name = "collapsiblePanelPeople";
            this.collapsiblePanelPeople.PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Collapsed;
            this.collapsiblePanelPeople.SelectedImageIndex = 1;
            this.collapsiblePanelPeople.Size = new System.Drawing.Size(334, 0);
            this.collapsiblePanelPeople.TabIndex = 0;
            this.collapsiblePanelPeople.TitleText = "collapsiblePanelPeople";
            // 
            // collapsiblePanelCategories
            // 
            this.collapsiblePanelCategories.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.collapsiblePanelCategories.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.collapsiblePanelCategories.ImageIndex = 2;
            this.collapsiblePanelCategories.Location = new System.Drawing.Point(6, 314);
            this.collapsiblePanelCategories.Name = "collapsiblePanelCategories";
            this.collapsiblePanelCategories.PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Collapsed;
            this.collapsiblePanelCategories.SelectedImageIndex = 2;
            this.collapsiblePanelCategories.Size = new System.Drawing.Size(334, 0);
            this.collapsiblePanelCategories.TabIndex = 0;
            this.collapsiblePanelCategories.TitleText = "collapsiblePanelCategories";
            // 
            // collapsiblePanelYear
            // 
            this.collapsiblePanelYear.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.collapsiblePanelYear.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.collapsiblePanelYear.ImageIndex = 6;
            this.collapsiblePanelYear.Location = new System.Drawing.Point(6, 349);
            this.collapsiblePanelYear.Name = "collapsiblePanelYear";
            this.collapsiblePanelYear.PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Collapsed;
            this.collapsiblePanelYear.SelectedImageIndex = 6;
            this.collapsiblePanelYear.Size = new System.Drawing.Size(334, 0);
            this.collapsiblePanelYear.TabIndex = 0;
            this.collapsiblePanelYear.TitleText = "collapsiblePanelYear";
            // 
            // collapsiblePanelMonth
            // 
            this.collapsiblePanelMonth.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.collapsiblePanelMonth.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.collapsiblePanelMonth.ImageIndex = 3;
            this.collapsiblePanelMonth.Location = new System.Drawing.Point(6, 384);
            this.collapsiblePanelMonth.Name = "collapsiblePanelMonth";
            this.collapsiblePanelMonth.PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Collapsed;
            this.collapsiblePanelMonth.SelectedImageIndex = 3;
            this.collapsiblePanelMonth.Size = new System.Drawing.Size(334, 0);
            this.collapsiblePanelMonth.TabIndex = 0;
            this.collapsiblePanelMonth.TitleText = "collapsiblePanelMonth";
            // 
            // tabAnnotation
            // 
            this.tabAnnotation.Controls.Add(this.panel4);
            this.tabAnnotation.Location = new System.Drawing.Point(4, 23);
            this.tabAnnotation.Name = "tabAnnotation";
            this.tabAnnotation.Size = new System.Drawing.Size(348, 569);
            this.tabAnnotation.TabIndex = 3;
            this.tabAnnotation.Text = "Annotate";
            this.tabAnnotation.ToolTipText = "Annotate Photos";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.collapsibleBarAnnotation);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(348, 569);
            this.panel4.TabIndex = 0;
            // 
            // collapsibleBarAnnotation
            // 
            this.collapsibleBarAnnotation.BackColor = System.Drawing.SystemColors.Highlight;
            this.collapsibleBarAnnotation.Cursor = System.Windows.Forms.Cursors.Default;
            this.collapsibleBarAnnotation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.collapsibleBarAnnotation.FirstPanelTopMargin = 20;
            this.collapsibleBarAnnotation.ImageList = this.imageListEx1;
            this.collapsibleBarAnnotation.Location = new System.Drawing.Point(0, 0);
            this.collapsibleBarAnnotation.Name = "collapsibleBarAnnotation";
            this.collapsibleBarAnnotation.PanelLeftMargin = 8;
            this.collapsibleBarAnnotation.PanelResizeMode = SharpLibrary.WinControls.CollapsiblePanelResizeMode.Full;
            this.collapsibleBarAnnotation.PanelRightMargin = 8;
            this.collapsibleBarAnnotation.Panels.AddRange(new SharpLibrary.WinControls.CollapsiblePanel[] {
            this.collapsiblePanelAnnotationPeople,
            this.collapsiblePanelAnnotationCategories});
            this.collapsibleBarAnnotation.PanelTopMargin = 10;
            this.collapsibleBarAnnotation.Size = new System.Drawing.Size(348, 569);
            this.collapsibleBarAnnotation.TabIndex = 0;
            this.collapsibleBarAnnotation.Text = "collapsibleBar1";
            this.collapsibleBarAnnotation.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.collapsibleBarAnnotation.VerticalScrollBar.GripperDarkColor = System.Drawing.SystemColors.Highlight;
            this.collapsibleBarAnnotation.VerticalScrollBar.GripperLightColor = System.Drawing.SystemColors.ControlLight;
            this.collapsibleBarAnnotation.VerticalScrollBar.HoverColor = System.Drawing.SystemColors.ControlLight;
            this.collapsibleBarAnnotation.VerticalScrollBar.LargeChange = 1;
            this.collapsibleBarAnnotation.VerticalScrollBar.Location = new System.Drawing.Point(331, 0);
            this.collapsibleBarAnnotation.VerticalScrollBar.Maximum = 625;
            this.collapsibleBarAnnotation.VerticalScrollBar.Name = "";
            this.collapsibleBarAnnotation.VerticalScrollBar.PressedColor = System.Drawing.SystemColors.Highlight;
            this.collapsibleBarAnnotation.VerticalScrollBar.Size = new System.Drawing.Size(17, 569);
            this.collapsibleBarAnnotation.VerticalScrollBar.SmallChange = 16;
            this.collapsibleBarAnnotation.VerticalScrollBar.Style = SharpLibrary.WinControls.ScrollBarExStyle.Classic;
            this.collapsibleBarAnnotation.VerticalScrollBar.TabIndex = 0;
            this.collapsibleBarAnnotation.VerticalScrollBar.TabStop = false;
            this.collapsibleBarAnnotation.VerticalScrollBar.Visible = false;
            this.collapsibleBarAnnotation.VisualStyle = SharpLibrary.WinControls.VisualStyle.Office2003;
            // 
            // collapsiblePanelAnnotationPeople
            // 
            this.collapsiblePanelAnnotationPeople.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.collapsiblePanelAnnotationPeople.Controls.Add(this.panel8);
            this.collapsiblePanelAnnotationPeople.Controls.Add(this.panel5);
            this.collapsiblePanelAnnotationPeople.Controls.Add(this.Panel1);
            this.collapsiblePanelAnnotationPeople.Controls.Add(this.Panel2);
            this.collapsiblePanelAnnotationPeople.ExpandedHeight = 208;
            this.collapsiblePanelAnnotationPeople.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.collapsiblePanelAnnotationPeople.ImageIndex = 1;
            this.collapsiblePanelAnnotationPeople.Location = new System.Drawing.Point(9, 35);
            this.collapsiblePanelAnnotationPeople.Name = "collapsiblePanelAnnotationPeople";
            this.collapsiblePanelAnnotationPeople.SelectedImageIndex = 1;
            this.collapsiblePanelAnnotationPeople.Size = new System.Drawing.Size(330, 208);
            this.collapsiblePanelAnnotationPeople.TabIndex = 1;
            this.collapsiblePanelAnnotationPeople.TitleText = "People";
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.panel8.Controls.Add(this.lstPeople);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel8.DockPadding.All = 7;
            this.panel8.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.panel8.Location = new System.Drawing.Point(0, 28);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(330, 124);
            this.panel8.TabIndex = 11;
            // 
            // lstPeople
            // 
            this.lstPeople.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.lstPeople.BackColor = System.Drawing.SystemColors.HighlightText;
            this.lstPeople.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstPeople.CheckBoxes = true;
            this.lstPeople.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFirst,
            this.chLast,
            this.chNumber,
            this.chTime,
            this.chHotKey});
            this.lstPeople.ContextMenu = this.contextMenuPeople;
            this.lstPeople.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstPeople.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.lstPeople.FullRowSelect = true;
            this.lstPeople.HideSelection = false;
            this.lstPeople.LabelWrap = false;
            this.lstPeople.Location = new System.Drawing.Point(7, 7);
            this.lstPeople.Name = "lstPeople";
            this.lstPeople.Order = System.Windows.Forms.SortOrder.None;
            this.lstPeople.Size = new System.Drawing.Size(316, 110);
            this.lstPeople.SortColumn = 0;
            this.lstPeople.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lstPeople.TabIndex = 7;
            this.lstPeople.View = System.Windows.Forms.View.Details;
            this.lstPeople.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstPeople_ItemCheck);
            // 
            // chFirst
            // 
            this.chFirst.Text = "FirstName";
            this.chFirst.Width = 90;
            // 
            // chLast
            // 
            this.chLast.Text = "LastName";
            this.chLast.Width = 90;
            // 
            // chNumber
            // 
            this.chNumber.Text = "Count";
            this.chNumber.Width = 50;
            // 
            // chTime
            // 
            this.chTime.Text = "Last Used";
            this.chTime.Width = 100;
            // 
            // chHotKey
            // 
            this.chHotKey.Text = "Hotkey";
            // 
            // contextMenuPeople
            // 
            this.contextMenuPeople.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSetPeopleHotkey});
            this.contextMenuPeople.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // menuItemSetPeopleHotkey
            // 
            this.menuItemSetPeopleHotkey.Index = 0;
            this.menuItemSetPeopleHotkey.Text = "Set People Hotkey";
            this.menuItemSetPeopleHotkey.Click += new System.EventHandler(this.menuItemSetPeopleHotkey_Click);
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.panel5.Controls.Add(this.label1);
            this.panel5.Controls.Add(this.txtPeopleSearch);
            this.panel5.Controls.Add(this.lblPeople);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.DockPadding.Bottom = 3;
            this.panel5.DockPadding.Left = 7;
            this.panel5.DockPadding.Right = 7;
            this.panel5.DockPadding.Top = 4;
            this.panel5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(330, 28);
            this.panel5.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Right;
            this.label1.Location = new System.Drawing.Point(188, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 21);
            this.label1.TabIndex = 6;
            this.label1.Text = "Name Filter";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtPeopleSearch
            // 
            this.txtPeopleSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPeopleSearch.Dock = System.Windows.Forms.DockStyle.Right;
            this.txtPeopleSearch.Location = new System.Drawing.Point(251, 4);
            this.txtPeopleSearch.Name = "txtPeopleSearch";
            this.txtPeopleSearch.Size = new System.Drawing.Size(72, 20);
            this.txtPeopleSearch.TabIndex = 5;
            this.txtPeopleSearch.Text = "";
            this.txtPeopleSearch.TextChanged += new System.EventHandler(this.txtPeopleSearch_TextChanged);
            // 
            // lblPeople
            // 
            this.lblPeople.BackColor = System.Drawing.Color.Transparent;
            this.lblPeople.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblPeople.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.lblPeople.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblPeople.Location = new System.Drawing.Point(7, 4);
            this.lblPeople.Name = "lblPeople";
            this.lblPeople.Size = new System.Drawing.Size(96, 21);
            this.lblPeople.TabIndex = 4;
            this.lblPeople.Text = "Total 0 People";
            this.lblPeople.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Panel1
            // 
            this.Panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.Panel1.Controls.Add(this.btnDeleteName);
            this.Panel1.Controls.Add(this.btnEditName);
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Panel1.DockPadding.Bottom = 3;
            this.Panel1.DockPadding.Left = 7;
            this.Panel1.DockPadding.Right = 7;
            this.Panel1.DockPadding.Top = 3;
            this.Panel1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.Panel1.Location = new System.Drawing.Point(0, 152);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(330, 28);
            this.Panel1.TabIndex = 5;
            this.Panel1.Resize += new System.EventHandler(this.Panel1_Resize);
            // 
            // btnDeleteName
            // 
            this.btnDeleteName.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDeleteName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDeleteName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnDeleteName.Location = new System.Drawing.Point(223, 3);
            this.btnDeleteName.Name = "btnDeleteName";
            this.btnDeleteName.Size = new System.Drawing.Size(100, 22);
            this.btnDeleteName.TabIndex = 4;
            this.btnDeleteName.Text = "Delete";
            this.btnDeleteName.Click += new System.EventHandler(this.btnDeleteName_Click);
            // 
            // btnEditName
            // 
            this.btnEditName.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnEditName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnEditName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnEditName.Location = new System.Drawing.Point(7, 3);
            this.btnEditName.Name = "btnEditName";
            this.btnEditName.Size = new System.Drawing.Size(100, 22);
            this.btnEditName.TabIndex = 3;
            this.btnEditName.Text = "Rename";
            this.btnEditName.Click += new System.EventHandler(this.btnEditName_Click);
            // 
            // Panel2
            // 
            this.Panel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.Panel2.Controls.Add(this.txtLast);
            this.Panel2.Controls.Add(this.label6);
            this.Panel2.Controls.Add(this.label3);
            this.Panel2.Controls.Add(this.btnCreateName);
            this.Panel2.Controls.Add(this.txtFirst);
            this.Panel2.Controls.Add(this.label2);
            this.Panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Panel2.DockPadding.Bottom = 3;
            this.Panel2.DockPadding.Left = 7;
            this.Panel2.DockPadding.Right = 7;
            this.Panel2.DockPadding.Top = 3;
            this.Panel2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.Panel2.Location = new System.Drawing.Point(0, 180);
            this.Panel2.Name = "Panel2";
            this.Panel2.Size = new System.Drawing.Size(330, 28);
            this.Panel2.TabIndex = 6;
            this.Panel2.Resize += new System.EventHandler(this.Panel2_Resize);
            // 
            // txtLast
            // 
            this.txtLast.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtLast.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLast.Location = new System.Drawing.Point(127, 3);
            this.txtLast.Name = "txtLast";
            this.txtLast.Size = new System.Drawing.Size(86, 20);
            this.txtLast.TabIndex = 2;
            this.txtLast.Text = "";
            this.txtLast.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtLast_KeyDown);
            // 
            // label6
            // 
            this.label6.Dock = System.Windows.Forms.DockStyle.Right;
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(213, 3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(10, 22);
            this.label6.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.Dock = System.Windows.Forms.DockStyle.Left;
            this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(92, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 22);
            this.label3.TabIndex = 6;
            this.label3.Text = "Family";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnCreateName
            // 
            this.btnCreateName.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCreateName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCreateName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCreateName.Location = new System.Drawing.Point(223, 3);
            this.btnCreateName.Name = "btnCreateName";
            this.btnCreateName.Size = new System.Drawing.Size(100, 22);
            this.btnCreateName.TabIndex = 4;
            this.btnCreateName.Text = "Create";
            this.btnCreateName.Click += new System.EventHandler(this.btnCreateName_Click);
            // 
            // txtFirst
            // 
            this.txtFirst.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFirst.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtFirst.Location = new System.Drawing.Point(42, 3);
            this.txtFirst.Name = "txtFirst";
            this.txtFirst.Size = new System.Drawing.Size(50, 20);
            this.txtFirst.TabIndex = 1;
            this.txtFirst.Text = "";
            this.txtFirst.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtFirst_KeyDown);
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Left;
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(7, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 22);
            this.label2.TabIndex = 5;
            this.label2.Text = "Given";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // collapsiblePanelAnnotationCategories
            // 
            this.collapsiblePanelAnnotationCategories.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.collapsiblePanelAnnotationCategories.Controls.Add(this.panelCategoryTree);
            this.collapsiblePanelAnnotationCategories.Controls.Add(this.panel6);
            this.collapsiblePanelAnnotationCategories.Controls.Add(this.Panel3);
            this.collapsiblePanelAnnotationCategories.ExpandedHeight = 257;
            this.collapsiblePanelAnnotationCategories.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.collapsiblePanelAnnotationCategories.ImageIndex = 2;
            this.collapsiblePanelAnnotationCategories.Location = new System.Drawing.Point(9, 278);
            this.collapsiblePanelAnnotationCategories.Name = "collapsiblePanelAnnotationCategories";
            this.collapsiblePanelAnnotationCategories.SelectedImageIndex = 2;
            this.collapsiblePanelAnnotationCategories.Size = new System.Drawing.Size(330, 257);
            this.collapsiblePanelAnnotationCategories.TabIndex = 2;
            this.collapsiblePanelAnnotationCategories.TitleText = "Categories";
            // 
            // panelCategoryTree
            // 
            this.panelCategoryTree.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.panelCategoryTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCategoryTree.DockPadding.All = 7;
            this.panelCategoryTree.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.panelCategoryTree.Location = new System.Drawing.Point(0, 0);
            this.panelCategoryTree.Name = "panelCategoryTree";
            this.panelCategoryTree.Size = new System.Drawing.Size(330, 201);
            this.panelCategoryTree.TabIndex = 4;
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.panel6.Controls.Add(this.btnNewCategory);
            this.panel6.Controls.Add(this.btnNewNode);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel6.DockPadding.Bottom = 3;
            this.panel6.DockPadding.Left = 7;
            this.panel6.DockPadding.Right = 7;
            this.panel6.DockPadding.Top = 3;
            this.panel6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.panel6.Location = new System.Drawing.Point(0, 201);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(330, 28);
            this.panel6.TabIndex = 3;
            // 
            // btnNewCategory
            // 
            this.btnNewCategory.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnNewCategory.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNewCategory.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnNewCategory.Location = new System.Drawing.Point(7, 3);
            this.btnNewCategory.Name = "btnNewCategory";
            this.btnNewCategory.Size = new System.Drawing.Size(100, 22);
            this.btnNewCategory.TabIndex = 1;
            this.btnNewCategory.Text = "New Topcategory";
            this.btnNewCategory.Click += new System.EventHandler(this.btnNewCategory_Click);
            // 
            // btnNewNode
            // 
            this.btnNewNode.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNewNode.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNewNode.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnNewNode.Location = new System.Drawing.Point(223, 3);
            this.btnNewNode.Name = "btnNewNode";
            this.btnNewNode.Size = new System.Drawing.Size(100, 22);
            this.btnNewNode.TabIndex = 2;
            this.btnNewNode.Text = "New Subcategory";
            this.btnNewNode.Click += new System.EventHandler(this.btnNewNode_Click);
            // 
            // Panel3
            // 
            this.Panel3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(246)), ((System.Byte)(236)));
            this.Panel3.Controls.Add(this.btnMove);
            this.Panel3.Controls.Add(this.label5);
            this.Panel3.Controls.Add(this.label4);
            this.Panel3.Controls.Add(this.btnCategoryDelete);
            this.Panel3.Controls.Add(this.btnCategoryEdit);
            this.Panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Panel3.DockPadding.Bottom = 3;
            this.Panel3.DockPadding.Left = 7;
            this.Panel3.DockPadding.Right = 7;
            this.Panel3.DockPadding.Top = 3;
            this.Panel3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(86)), ((System.Byte)(102)), ((System.Byte)(45)));
            this.Panel3.Location = new System.Drawing.Point(0, 229);
            this.Panel3.Name = "Panel3";
            this.Panel3.Size = new System.Drawing.Size(330, 28);
            this.Panel3.TabIndex = 1;
            this.Panel3.Resize += new System.EventHandler(this.Panel3_Resize);
            // 
            // btnMove
            // 
            this.btnMove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnMove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnMove.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnMove.Location = new System.Drawing.Point(111, 3);
            this.btnMove.Name = "btnMove";
            this.btnMove.Size = new System.Drawing.Size(100, 22);
            this.btnMove.TabIndex = 3;
            this.btnMove.Text = "Move";
            this.btnMove.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // label5
            // 
            this.label5.Dock = System.Windows.Forms.DockStyle.Right;
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(211, 3);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(16, 22);
            this.label5.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.Dock = System.Windows.Forms.DockStyle.Left;
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(95, 3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(16, 22);
            this.label4.TabIndex = 4;
            // 
            // btnCategoryDelete
            // 
            this.btnCategoryDelete.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCategoryDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCategoryDelete.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCategoryDelete.Location = new System.Drawing.Point(227, 3);
            this.btnCategoryDelete.Name = "btnCategoryDelete";
            this.btnCategoryDelete.Size = new System.Drawing.Size(96, 22);
            this.btnCategoryDelete.TabIndex = 1;
            this.btnCategoryDelete.Text = "Delete";
            this.btnCategoryDelete.Click += new System.EventHandler(this.btnCategoryDelete_Click);
            // 
            // btnCategoryEdit
            // 
            this.btnCategoryEdit.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnCategoryEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCategoryEdit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCategoryEdit.Location = new System.Drawing.Point(7, 3);
            this.btnCategoryEdit.Name = "btnCategoryEdit";
            this.btnCategoryEdit.Size = new System.Drawing.Size(88, 22);
            this.btnCategoryEdit.TabIndex = 2;
            this.btnCategoryEdit.Text = "Rename";
            this.btnCategoryEdit.Click += new System.EventHandler(this.btnCategoryEdit_Click);
            // 
            // ImageListPM
            // 
            this.ImageListPM.ImageSize = new System.Drawing.Size(16, 16);
            this.ImageListPM.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListPM.ImageStream")));
            this.ImageListPM.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panelLVInfo
            // 
            this.panelLVInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelLVInfo.Location = new System.Drawing.Point(0, 596);
            this.panelLVInfo.Name = "panelLVInfo";
            this.panelLVInfo.Size = new System.Drawing.Size(356, 0);
            this.panelLVInfo.TabIndex = 7;
            this.panelLVInfo.SizeChanged += new System.EventHandler(this.panelLVInfo_SizeChanged);
            // 
            // panelLVHeader
            // 
            this.panelLVHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelLVHeader.Controls.Add(this.lblCollectionsPanel);
            this.panelLVHeader.Controls.Add(this.btnCloseLV);
            this.panelLVHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelLVHeader.Location = new System.Drawing.Point(0, 0);
            this.panelLVHeader.Name = "panelLVHeader";
            this.panelLVHeader.Size = new System.Drawing.Size(356, 22);
            this.panelLVHeader.TabIndex = 6;
            // 
            // lblCollectionsPanel
            // 
            this.lblCollectionsPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this.lblCollectionsPanel.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblCollectionsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCollectionsPanel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblCollectionsPanel.Location = new System.Drawing.Point(0, 0);
            this.lblCollectionsPanel.Name = "lblCollectionsPanel";
            this.lblCollectionsPanel.ReadOnly = true;
            this.lblCollectionsPanel.Size = new System.Drawing.Size(334, 22);
            this.lblCollectionsPanel.TabIndex = 3;
            this.lblCollectionsPanel.TabStop = false;
            this.lblCollectionsPanel.Text = "Find/Annotation";
            this.lblCollectionsPanel.WordWrap = false;
            // 
            // btnCloseLV
            // 
            this.btnCloseLV.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this.btnCloseLV.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCloseLV.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCloseLV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnCloseLV.ImageIndex = 0;
            this.btnCloseLV.ImageList = this.ImageListPM;
            this.btnCloseLV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCloseLV.Location = new System.Drawing.Point(334, 0);
            this.btnCloseLV.Name = "btnCloseLV";
            this.btnCloseLV.Size = new System.Drawing.Size(20, 20);
            this.btnCloseLV.TabIndex = 0;
            this.btnCloseLV.TabStop = false;
            this.btnCloseLV.Text = "X";
            this.btnCloseLV.Click += new System.EventHandler(this.btnCloseLV_Click);
            // 
            // explorerTreeFolder
            // 
            this.explorerTreeFolder.BackColor = System.Drawing.SystemColors.Window;
            this.explorerTreeFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.explorerTreeFolder.CheckBoxes = true;
            this.explorerTreeFolder.Cursor = System.Windows.Forms.Cursors.Default;
            this.explorerTreeFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.explorerTreeFolder.FullRowSelect = true;
            this.explorerTreeFolder.HideSelection = false;
            this.explorerTreeFolder.HotTrackingBackColor = System.Drawing.Color.FromArgb(((System.Byte)(157)), ((System.Byte)(184)), ((System.Byte)(227)));
            this.explorerTreeFolder.ImageIndex = -1;
            this.explorerTreeFolder.Indent = 19;
            this.explorerTreeFolder.ItemHeight = 16;
            this.explorerTreeFolder.Location = new System.Drawing.Point(0, 0);
            this.explorerTreeFolder.Name = "explorerTreeFolder";
            this.explorerTreeFolder.SelectedImageIndex = -1;
            this.explorerTreeFolder.SelectedItemColor = System.Drawing.Color.FromArgb(((System.Byte)(198)), ((System.Byte)(214)), ((System.Byte)(239)));
            this.explorerTreeFolder.Size = new System.Drawing.Size(346, 570);
            this.explorerTreeFolder.Sorted = true;
            this.explorerTreeFolder.TabIndex = 0;
            this.explorerTreeFolder.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.explorerTreeFolder_AfterCheck);
            // 
            // contextMenuSearchPeople
            // 
            this.contextMenuSearchPeople.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // menuItemDefaultPeopleSearch
            // 
            this.menuItemDefaultPeopleSearch.Index = -1;
            this.menuItemDefaultPeopleSearch.Text = "";
            // 
            // menuItemDefaultPeopleSearchAnd
            // 
            this.menuItemDefaultPeopleSearchAnd.Index = -1;
            this.menuItemDefaultPeopleSearchAnd.Text = "";
            // 
            // menuItemDefaultPeopleSearchOr
            // 
            this.menuItemDefaultPeopleSearchOr.Index = -1;
            this.menuItemDefaultPeopleSearchOr.Text = "";
            // 
            // lstSearchPeople
            // 
            this.lstSearchPeople.Location = new System.Drawing.Point(0, 0);
            this.lstSearchPeople.Name = "lstSearchPeople";
            this.lstSearchPeople.Order = System.Windows.Forms.SortOrder.None;
            this.lstSearchPeople.SortColumn = 0;
            this.lstSearchPeople.TabIndex = 0;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "ColumnHeader";
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "ColumnHeader";
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "ColumnHeader";
            // 
            // contextMenuSearchCategory
            // 
            this.contextMenuSearchCategory.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // menuItemDefaultCategorySearch
            // 
            this.menuItemDefaultCategorySearch.Index = -1;
            this.menuItemDefaultCategorySearch.Text = "";
            // 
            // menuItemDefaultCategorySearchAnd
            // 
            this.menuItemDefaultCategorySearchAnd.Index = -1;
            this.menuItemDefaultCategorySearchAnd.Text = "";
            // 
            // menuItemDefaultCategorySearchOr
            // 
            this.menuItemDefaultCategorySearchOr.Index = -1;
            this.menuItemDefaultCategorySearchOr.Text = "";
            // 
            // listViewYear
            // 
            this.listViewYear.Location = new System.Drawing.Point(0, 0);
            this.listViewYear.Name = "listViewYear";
            this.listViewYear.Order = System.Windows.Forms.SortOrder.None;
            this.listViewYear.SortColumn = 0;
            this.listViewYear.TabIndex = 0;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "ColumnHeader";
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "ColumnHeader";
            // 
            // listViewMonth
            // 
            this.listViewMonth.Location = new System.Drawing.Point(0, 0);
            this.listViewMonth.Name = "listViewMonth";
            this.listViewMonth.Order = System.Windows.Forms.SortOrder.None;
            this.listViewMonth.SortColumn = 0;
            this.listViewMonth.TabIndex = 0;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "ColumnHeader";
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "ColumnHeader";
            // 
            // VSplitterPM
            // 
            this.VSplitterPM.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.VSplitterPM.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.VSplitterPM.Location = new System.Drawing.Point(360, 0);
            this.VSplitterPM.MinExtra = 0;
            this.VSplitterPM.MinSize = 0;
            this.VSplitterPM.Name = "VSplitterPM";
            this.VSplitterPM.Size = new System.Drawing.Size(10, 622);
            this.VSplitterPM.TabIndex = 10;
            this.VSplitterPM.TabStop = false;
            // 
            // panelThumbnailsContainer
            // 
            this.panelThumbnailsContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelThumbnailsContainer.Controls.Add(this.panelThumbnailsPanel);
            this.panelThumbnailsContainer.Controls.Add(this.panelCVHeader);
            this.panelThumbnailsContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelThumbnailsContainer.Location = new System.Drawing.Point(370, 0);
            this.panelThumbnailsContainer.Name = "panelThumbnailsContainer";
            this.panelThumbnailsContainer.Size = new System.Drawing.Size(698, 296);
            this.panelThumbnailsContainer.TabIndex = 11;
            // 
            // panelThumbnailsPanel
            // 
            this.panelThumbnailsPanel.AllowDrop = true;
            this.panelThumbnailsPanel.BackColor = System.Drawing.SystemColors.Info;
            this.panelThumbnailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelThumbnailsPanel.Location = new System.Drawing.Point(0, 46);
            this.panelThumbnailsPanel.Name = "panelThumbnailsPanel";
            this.panelThumbnailsPanel.Size = new System.Drawing.Size(694, 246);
            this.panelThumbnailsPanel.TabIndex = 3;
            this.panelThumbnailsPanel.Resize += new System.EventHandler(this.panelThumbnailsPanel_Resize);
            // 
            // panelCVHeader
            // 
            this.panelCVHeader.Controls.Add(this.panel11);
            this.panelCVHeader.Controls.Add(this.panelToolBarCV);
            this.panelCVHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCVHeader.Location = new System.Drawing.Point(0, 0);
            this.panelCVHeader.Name = "panelCVHeader";
            this.panelCVHeader.Size = new System.Drawing.Size(694, 46);
            this.panelCVHeader.TabIndex = 5;
            // 
            // panel11
            // 
            this.panel11.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel11.Controls.Add(this.lblThumbnailsPanel);
            this.panel11.Controls.Add(this.btnCloseCV);
            this.panel11.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel11.Location = new System.Drawing.Point(0, 0);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(694, 22);
            this.panel11.TabIndex = 8;
            // 
            // lblThumbnailsPanel
            // 
            this.lblThumbnailsPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this.lblThumbnailsPanel.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblThumbnailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblThumbnailsPanel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblThumbnailsPanel.Location = new System.Drawing.Point(0, 0);
            this.lblThumbnailsPanel.Name = "lblThumbnailsPanel";
            this.lblThumbnailsPanel.ReadOnly = true;
            this.lblThumbnailsPanel.Size = new System.Drawing.Size(672, 22);
            this.lblThumbnailsPanel.TabIndex = 5;
            this.lblThumbnailsPanel.TabStop = false;
            this.lblThumbnailsPanel.Text = "Thumbnails";
            this.lblThumbnailsPanel.WordWrap = false;
            // 
            // btnCloseCV
            // 
            this.btnCloseCV.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this.btnCloseCV.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCloseCV.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCloseCV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnCloseCV.ImageIndex = 0;
            this.btnCloseCV.ImageList = this.ImageListPM;
            this.btnCloseCV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCloseCV.Location = new System.Drawing.Point(672, 0);
            this.btnCloseCV.Name = "btnCloseCV";
            this.btnCloseCV.Size = new System.Drawing.Size(20, 20);
            this.btnCloseCV.TabIndex = 6;
            this.btnCloseCV.TabStop = false;
            this.btnCloseCV.Text = "X";
            this.btnCloseCV.Click += new System.EventHandler(this.btnCloseCV_Click);
            // 
            // panelToolBarCV
            // 
            this.panelToolBarCV.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelToolBarCV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelToolBarCV.Controls.Add(this.groupBox1);
            this.panelToolBarCV.Controls.Add(this.buttonSortGroupBy);
            this.panelToolBarCV.Controls.Add(this.buttonSortBy);
            this.panelToolBarCV.Controls.Add(this.buttonGroupBy);
            this.panelToolBarCV.Controls.Add(this.btnCVZoomIn);
            this.panelToolBarCV.Controls.Add(this.trackBarCVSlider);
            this.panelToolBarCV.Controls.Add(this.btnCVZoomOut);
            this.panelToolBarCV.Controls.Add(this.label8);
            this.panelToolBarCV.Controls.Add(this.btnHome);
            this.panelToolBarCV.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelToolBarCV.DockPadding.Bottom = 1;
            this.panelToolBarCV.DockPadding.Left = 7;
            this.panelToolBarCV.DockPadding.Right = 7;
            this.panelToolBarCV.DockPadding.Top = 1;
            this.panelToolBarCV.Location = new System.Drawing.Point(0, 21);
            this.panelToolBarCV.Name = "panelToolBarCV";
            this.panelToolBarCV.Size = new System.Drawing.Size(694, 25);
            this.panelToolBarCV.TabIndex = 7;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioScroll);
            this.groupBox1.Controls.Add(this.radioZoom);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Location = new System.Drawing.Point(160, -3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(112, 24);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            // 
            // radioScroll
            // 
            this.radioScroll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioScroll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioScroll.Location = new System.Drawing.Point(56, 4);
            this.radioScroll.Name = "radioScroll";
            this.radioScroll.Size = new System.Drawing.Size(64, 24);
            this.radioScroll.TabIndex = 9;
            this.radioScroll.Text = "Scroll";
            this.radioScroll.CheckedChanged += new System.EventHandler(this.radioScroll_CheckedChanged);
            // 
            // radioZoom
            // 
            this.radioZoom.Checked = true;
            this.radioZoom.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioZoom.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioZoom.Location = new System.Drawing.Point(3, 4);
            this.radioZoom.Name = "radioZoom";
            this.radioZoom.Size = new System.Drawing.Size(69, 24);
            this.radioZoom.TabIndex = 8;
            this.radioZoom.TabStop = true;
            this.radioZoom.Text = "Zoom";
            this.radioZoom.CheckedChanged += new System.EventHandler(this.radioZoom_CheckedChanged);
            // 
            // buttonSortGroupBy
            // 
            this.buttonSortGroupBy.ContextMenu = this.contextMenuSortGroupBy;
            this.buttonSortGroupBy.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSortGroupBy.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonSortGroupBy.Location = new System.Drawing.Point(552, 2);
            this.buttonSortGroupBy.Name = "buttonSortGroupBy";
            this.buttonSortGroupBy.Size = new System.Drawing.Size(115, 20);
            this.buttonSortGroupBy.TabIndex = 18;
            this.buttonSortGroupBy.Text = "Sort groups by";
            this.buttonSortGroupBy.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonSortGroupBy_MouseUp);
            // 
            // contextMenuGroupBy
            // 
            this.contextMenuGroupBy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemGroupByNone,
            this.menuItemGroupByFolder,
            this.menuItemGroupByCategory,
            this.menuItemGroupByPeople,
            this.menuItemGroupByYear,
            this.menuItemGroupByMonth});
            this.contextMenuGroupBy.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // menuItemGroupByNone
            // 
            this.menuItemGroupByNone.Index = 0;
            this.menuItemGroupByNone.Text = "None";
            this.menuItemGroupByNone.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemGroupByFolder
            // 
            this.menuItemGroupByFolder.Index = 1;
            this.menuItemGroupByFolder.Text = "Folder";
            this.menuItemGroupByFolder.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemGroupByCategory
            // 
            this.menuItemGroupByCategory.Index = 2;
            this.menuItemGroupByCategory.Text = "Category";
            this.menuItemGroupByCategory.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemGroupByPeople
            // 
            this.menuItemGroupByPeople.Index = 3;
            this.menuItemGroupByPeople.Text = "People";
            this.menuItemGroupByPeople.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemGroupByYear
            // 
            this.menuItemGroupByYear.Index = 4;
            this.menuItemGroupByYear.Text = "Year";
            this.menuItemGroupByYear.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // menuItemGroupByMonth
            // 
            this.menuItemGroupByMonth.Index = 5;
            this.menuItemGroupByMonth.Text = "Month";
            this.menuItemGroupByMonth.Click += new System.EventHandler(this.menuItemContextMenuGroupBy_Click);
            // 
            // buttonSortBy
            // 
            this.buttonSortBy.ContextMenu = this.contextMenuSortBy;
            this.buttonSortBy.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSortBy.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonSortBy.Location = new System.Drawing.Point(328, 2);
            this.buttonSortBy.Name = "buttonSortBy";
            this.buttonSortBy.Size = new System.Drawing.Size(104, 20);
            this.buttonSortBy.TabIndex = 17;
            this.buttonSortBy.Text = "Sort by";
            this.buttonSortBy.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonSortBy_MouseUp);
            // 
            // contextMenuSortBy
            // 
            this.contextMenuSortBy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemDateAsc,
            this.menuItemDateDsc,
            this.menuItemNameAsc,
            this.menuItemNameDsc,
            this.menuItemNOPAsc,
            this.menuItemNOPDsc,
            this.menuItemNOCAsc,
            this.menuItemNOCDsc,
            this.menuItemAspectRatioAsc,
            this.menuItemAspectRatioDsc,
            this.menuItem15,
            this.menuItemEnhancedSorting});
            this.contextMenuSortBy.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // menuItemDateAsc
            // 
            this.menuItemDateAsc.Index = 0;
            this.menuItemDateAsc.Text = "Date (Oldest First)";
            this.menuItemDateAsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemDateDsc
            // 
            this.menuItemDateDsc.Index = 1;
            this.menuItemDateDsc.Text = "Date (Newest First)";
            this.menuItemDateDsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemNameAsc
            // 
            this.menuItemNameAsc.Index = 2;
            this.menuItemNameAsc.Text = "Name (A to Z)";
            this.menuItemNameAsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemNameDsc
            // 
            this.menuItemNameDsc.Index = 3;
            this.menuItemNameDsc.Text = "Name (Z to A)";
            this.menuItemNameDsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemNOPAsc
            // 
            this.menuItemNOPAsc.Index = 4;
            this.menuItemNOPAsc.Text = "Number of People (Smallest First)";
            this.menuItemNOPAsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemNOPDsc
            // 
            this.menuItemNOPDsc.Index = 5;
            this.menuItemNOPDsc.Text = "Number of People (Largest First)";
            this.menuItemNOPDsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemNOCAsc
            // 
            this.menuItemNOCAsc.Index = 6;
            this.menuItemNOCAsc.Text = "Number of Categories (Smallest First)";
            this.menuItemNOCAsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemNOCDsc
            // 
            this.menuItemNOCDsc.Index = 7;
            this.menuItemNOCDsc.Text = "Number of Categories (Largest First)";
            this.menuItemNOCDsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemAspectRatioAsc
            // 
            this.menuItemAspectRatioAsc.Index = 8;
            this.menuItemAspectRatioAsc.Text = "Aspect Ratio (Portrait to Landscape)";
            this.menuItemAspectRatioAsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItemAspectRatioDsc
            // 
            this.menuItemAspectRatioDsc.Index = 9;
            this.menuItemAspectRatioDsc.Text = "Aspect Ratio (Landscape to Portrait)";
            this.menuItemAspectRatioDsc.Click += new System.EventHandler(this.menuItemContextMenuSortBy_Click);
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 10;
            this.menuItem15.Text = "-";
            // 
            // menuItemEnhancedSorting
            // 
            this.menuItemEnhancedSorting.Index = 11;
            this.menuItemEnhancedSorting.Text = "Enhanced Sorting";
            this.menuItemEnhancedSorting.Click += new System.EventHandler(this.menuItemEnhancedSorting_Click);
            // 
            // buttonGroupBy
            // 
            this.buttonGroupBy.ContextMenu = this.contextMenuGroupBy;
            this.buttonGroupBy.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonGroupBy.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonGroupBy.Location = new System.Drawing.Point(432, 2);
            this.buttonGroupBy.Name = "buttonGroupBy";
            this.buttonGroupBy.Size = new System.Drawing.Size(120, 20);
            this.buttonGroupBy.TabIndex = 16;
            this.buttonGroupBy.Text = "Group by";
            this.buttonGroupBy.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonGroupBy_MouseUp);
            // 
            // btnCVZoomIn
            // 
            this.btnCVZoomIn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCVZoomIn.BackgroundImage")));
            this.btnCVZoomIn.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnCVZoomIn.Enabled = false;
            this.btnCVZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCVZoomIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btnCVZoomIn.ImageIndex = 4;
            this.btnCVZoomIn.ImageList = this.ImageListPM;
            this.btnCVZoomIn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCVZoomIn.Location = new System.Drawing.Point(128, 1);
            this.btnCVZoomIn.Name = "btnCVZoomIn";
            this.btnCVZoomIn.Size = new System.Drawing.Size(20, 21);
            this.btnCVZoomIn.TabIndex = 4;
            this.btnCVZoomIn.Text = "+";
            this.btnCVZoomIn.Click += new System.EventHandler(this.btnCVZoomIn_Click);
            // 
            // trackBarCVSlider
            // 
            this.trackBarCVSlider.Dock = System.Windows.Forms.DockStyle.Left;
            this.trackBarCVSlider.Enabled = false;
            this.trackBarCVSlider.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.trackBarCVSlider.LargeChange = 50;
            this.trackBarCVSlider.Location = new System.Drawing.Point(60, 1);
            this.trackBarCVSlider.Maximum = 500;
            this.trackBarCVSlider.Minimum = 50;
            this.trackBarCVSlider.Name = "trackBarCVSlider";
            this.trackBarCVSlider.Size = new System.Drawing.Size(68, 21);
            this.trackBarCVSlider.SmallChange = 5;
            this.trackBarCVSlider.TabIndex = 19;
            this.trackBarCVSlider.TickFrequency = 5;
            this.trackBarCVSlider.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarCVSlider.Value = 100;
            this.trackBarCVSlider.ValueChanged += new System.EventHandler(this.trackBarCVSlider_ValueChanged);
            // 
            // btnCVZoomOut
            // 
            this.btnCVZoomOut.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCVZoomOut.BackgroundImage")));
            this.btnCVZoomOut.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnCVZoomOut.Enabled = false;
            this.btnCVZoomOut.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCVZoomOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btnCVZoomOut.ImageIndex = 4;
            this.btnCVZoomOut.ImageList = this.ImageListPM;
            this.btnCVZoomOut.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCVZoomOut.Location = new System.Drawing.Point(40, 1);
            this.btnCVZoomOut.Name = "btnCVZoomOut";
            this.btnCVZoomOut.Size = new System.Drawing.Size(20, 21);
            this.btnCVZoomOut.TabIndex = 3;
            this.btnCVZoomOut.Text = "-";
            this.btnCVZoomOut.Click += new System.EventHandler(this.btnCVZoomOut_Click);
            // 
            // label8
            // 
            this.label8.Dock = System.Windows.Forms.DockStyle.Left;
            this.label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label8.Location = new System.Drawing.Point(32, 1);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(8, 21);
            this.label8.TabIndex = 22;
            // 
            // btnHome
            // 
            this.btnHome.BackColor = System.Drawing.SystemColors.Info;
            this.btnHome.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnHome.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnHome.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btnHome.ImageIndex = 22;
            this.btnHome.ImageList = this.ImageListPM;
            this.btnHome.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnHome.Location = new System.Drawing.Point(7, 1);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(25, 21);
            this.btnHome.TabIndex = 21;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // HSplitterPM
            // 
            this.HSplitterPM.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.HSplitterPM.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.HSplitterPM.Dock = System.Windows.Forms.DockStyle.Top;
            this.HSplitterPM.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.HSplitterPM.Location = new System.Drawing.Point(370, 296);
            this.HSplitterPM.MinExtra = 0;
            this.HSplitterPM.MinSize = 0;
            this.HSplitterPM.Name = "HSplitterPM";
            this.HSplitterPM.Size = new System.Drawing.Size(698, 12);
            this.HSplitterPM.TabIndex = 12;
            this.HSplitterPM.TabStop = false;
            this.HSplitterPM.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.HSplitterPM_SplitterMoved);
            // 
            // panelPhotoContainer
            // 
            this.panelPhotoContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelPhotoContainer.Controls.Add(this.photopanel);
            this.panelPhotoContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPhotoContainer.Location = new System.Drawing.Point(370, 308);
            this.panelPhotoContainer.Name = "panelPhotoContainer";
            this.panelPhotoContainer.Size = new System.Drawing.Size(698, 314);
            this.panelPhotoContainer.TabIndex = 13;
            // 
            // photopanel
            // 
            this.photopanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.photopanel.Location = new System.Drawing.Point(0, 0);
            this.photopanel.Name = "photopanel";
            this.photopanel.Size = new System.Drawing.Size(694, 310);
            this.photopanel.TabIndex = 0;
            // 
            // contextMenuCategory
            // 
            this.contextMenuCategory.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemMoveCategoryTo});
            this.contextMenuCategory.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // menuItemMoveCategoryTo
            // 
            this.menuItemMoveCategoryTo.Index = 0;
            this.menuItemMoveCategoryTo.Text = "Move Category To...";
            this.menuItemMoveCategoryTo.Click += new System.EventHandler(this.menuItemMoveCategoryTo_Click);
            // 
            // pbPhotoMesa
            // 
            this.pbPhotoMesa.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pbPhotoMesa.Location = new System.Drawing.Point(760, 648);
            this.pbPhotoMesa.Name = "pbPhotoMesa";
            this.pbPhotoMesa.TabIndex = 14;
            this.pbPhotoMesa.Visible = false;
            // 
            // timerAutoSave
            // 
            this.timerAutoSave.Tick += new System.EventHandler(this.timerAutoSave_Tick);
            // 
            // timerSlideShow
            // 
            this.timerSlideShow.Interval = 1000;
            this.timerSlideShow.Tick += new System.EventHandler(this.timerSlideShow_Tick);
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "photomesadb";
            this.openFileDialog.Filter = "All Files (*.*)|*.*|PhotoFinder3 Database File(*.pdb)|*.pdb|PhotoMesa Library Fil" +
                "e(*.photomesadb)|*.photomesadb";
            this.openFileDialog.FilterIndex = 3;
            this.openFileDialog.InitialDirectory = "C:\\Documents and Settings\\Alex\\My Documents";
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.Title = "Open Photo Library";
            // 
            // contextMenuPMImage
            // 
            this.contextMenuPMImage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemPMImageFullScreen,
            this.menuItem9,
            this.menuItemPMImageRotateLeft,
            this.menuItemPMImageRotateRight,
            this.menuItem19,
            this.menuItemPMImageCaption,
            this.menuItemChangeDate,
            this.menuItem13,
            this.menuItemFavorite,
            this.menuItemHidden,
            this.menuItem16,
            this.menuItemPMImageOpenFile,
            this.menuItemPMImageLocateOnDisk,
            this.menuItemPMImageDelete,
            this.menuItem18,
            this.menuItemPMImagePrint});
            this.contextMenuPMImage.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.contextMenuPMImage.Popup += new System.EventHandler(this.contextMenuPMImage_Popup);
            // 
            // menuItemPMImageFullScreen
            // 
            this.menuItemPMImageFullScreen.Index = 0;
            this.menuItemPMImageFullScreen.Text = "Full Screen &View";
            this.menuItemPMImageFullScreen.Click += new System.EventHandler(this.menuItemPMImageFullScreen_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 1;
            this.menuItem9.Text = "-";
            // 
            // menuItemPMImageRotateLeft
            // 
            this.menuItemPMImageRotateLeft.Index = 2;
            this.menuItemPMImageRotateLeft.Text = "Rotate &Left";
            this.menuItemPMImageRotateLeft.Click += new System.EventHandler(this.menuItemPMImageRotateLeft_Click);
            // 
            // menuItemPMImageRotateRight
            // 
            this.menuItemPMImageRotateRight.Index = 3;
            this.menuItemPMImageRotateRight.Text = "Rotate &Right";
            this.menuItemPMImageRotateRight.Click += new System.EventHandler(this.menuItemPMImageRotateRight_Click);
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 4;
            this.menuItem19.Text = "-";
            // 
            // menuItemPMImageCaption
            // 
            this.menuItemPMImageCaption.Index = 5;
            this.menuItemPMImageCaption.Text = "Set &Caption";
            this.menuItemPMImageCaption.Click += new System.EventHandler(this.menuItemPMImageCaption_Click);
            // 
            // menuItemChangeDate
            // 
            this.menuItemChangeDate.Index = 6;
            this.menuItemChangeDate.Text = "Set Date/&Time";
            this.menuItemChangeDate.Click += new System.EventHandler(this.menuItemChangeDate_Click);
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 7;
            this.menuItem13.Text = "-";
            // 
            // menuItemFavorite
            // 
            this.menuItemFavorite.Index = 8;
            this.menuItemFavorite.Text = "&Favorite";
            this.menuItemFavorite.Click += new System.EventHandler(this.menuItemFavorite_Click);
            // 
            // menuItemHidden
            // 
            this.menuItemHidden.Index = 9;
            this.menuItemHidden.Text = "&Hidden";
            this.menuItemHidden.Click += new System.EventHandler(this.menuItemHidden_Click);
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 10;
            this.menuItem16.Text = "-";
            // 
            // menuItemPMImageOpenFile
            // 
            this.menuItemPMImageOpenFile.Index = 11;
            this.menuItemPMImageOpenFile.Text = "&Open File";
            this.menuItemPMImageOpenFile.Click += new System.EventHandler(this.menuItemPMImageOpenFile_Click);
            // 
            // menuItemPMImageLocateOnDisk
            // 
            this.menuItemPMImageLocateOnDisk.Index = 12;
            this.menuItemPMImageLocateOnDisk.Text = "&Locate on Disk";
            this.menuItemPMImageLocateOnDisk.Click += new System.EventHandler(this.menuItemPMImageLocateOnDisk_Click);
            // 
            // menuItemPMImageDelete
            // 
            this.menuItemPMImageDelete.Index = 13;
            this.menuItemPMImageDelete.Text = "&Delete from Disk";
            this.menuItemPMImageDelete.Click += new System.EventHandler(this.menuItemPMImageDelete_Click);
            // 
            // menuItem18
            // 
            this.menuItem18.Index = 14;
            this.menuItem18.Text = "-";
            this.menuItem18.Visible = false;
            // 
            // menuItemPMImagePrint
            // 
            this.menuItemPMImagePrint.Index = 15;
            this.menuItemPMImagePrint.Text = "Print Photos";
            this.menuItemPMImagePrint.Visible = false;
            this.menuItemPMImagePrint.Click += new System.EventHandler(this.menuItemPMImagePrint_Click);
            // 
            // contextMenuSortGroupBy
            // 
            this.contextMenuSortGroupBy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemStartingDateAsc,
            this.menuItemStartingDateDsc,
            this.menuItemEndingDateAsc,
            this.menuItemEndingDateDsc,
            this.menuItemtitleAsc,
            this.menuItemTitleDsc,
            this.menuItemNumberOfPhotosAsc,
            this.menuItemNumberOfPhotosDsc});
            this.contextMenuSortGroupBy.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // menuItemStartingDateAsc
            // 
            this.menuItemStartingDateAsc.Index = 0;
            this.menuItemStartingDateAsc.Text = "Startting Date (Oldest First)";
            this.menuItemStartingDateAsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemStartingDateDsc
            // 
            this.menuItemStartingDateDsc.Index = 1;
            this.menuItemStartingDateDsc.Text = "Starting Date (Newest First)";
            this.menuItemStartingDateDsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemEndingDateAsc
            // 
            this.menuItemEndingDateAsc.Index = 2;
            this.menuItemEndingDateAsc.Text = "Ending Date (Oldest first)";
            this.menuItemEndingDateAsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemEndingDateDsc
            // 
            this.menuItemEndingDateDsc.Index = 3;
            this.menuItemEndingDateDsc.Text = "Ending Date (Newest First)";
            this.menuItemEndingDateDsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemtitleAsc
            // 
            this.menuItemtitleAsc.Index = 4;
            this.menuItemtitleAsc.Text = "Title (A to Z)";
            this.menuItemtitleAsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemTitleDsc
            // 
            this.menuItemTitleDsc.Index = 5;
            this.menuItemTitleDsc.Text = "Title (Z to A)";
            this.menuItemTitleDsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemNumberOfPhotosAsc
            // 
            this.menuItemNumberOfPhotosAsc.Index = 6;
            this.menuItemNumberOfPhotosAsc.Text = "Number of Photos (Smallest First)";
            this.menuItemNumberOfPhotosAsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // menuItemNumberOfPhotosDsc
            // 
            this.menuItemNumberOfPhotosDsc.Index = 7;
            this.menuItemNumberOfPhotosDsc.Text = "Number of Photos (Largest First)";
            this.menuItemNumberOfPhotosDsc.Click += new System.EventHandler(this.menuItemSortGroupBy_Click);
            // 
            // contextMenuUnidexFolder
            // 
            this.contextMenuUnidexFolder.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAddImageFromFoldersAndSubfolders,
            this.menuItem29,
            this.menuItemUnindexFoldersAndSubfolders});
            this.contextMenuUnidexFolder.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // menuItemAddImageFromFoldersAndSubfolders
            // 
            this.menuItemAddImageFromFoldersAndSubfolders.Index = 0;
            this.menuItemAddImageFromFoldersAndSubfolders.Text = "Update Selected Folders and Subfolders";
            this.menuItemAddImageFromFoldersAndSubfolders.Click += new System.EventHandler(this.menuItemAddImageFromFoldersAndSubfolders_Click);
            // 
            // menuItem29
            // 
            this.menuItem29.Index = 1;
            this.menuItem29.Text = "-";
            // 
            // menuItemUnindexFoldersAndSubfolders
            // 
            this.menuItemUnindexFoldersAndSubfolders.Index = 2;
            this.menuItemUnindexFoldersAndSubfolders.Text = "Unindex Selected Folders and Subfolders";
            this.menuItemUnindexFoldersAndSubfolders.Click += new System.EventHandler(this.menuItemUnindexFoldersAndSubfolders_Click);
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.Description = "Select a folder: All images from that folder and sub-folders will be added to Pho" +
                "toMesa";
            this.folderBrowserDialog1.SelectedPath = "C:\\Documents and Settings\\Alex\\My Documents";
            this.folderBrowserDialog1.ShowNewFolderButton = false;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "photomesadb";
            this.saveFileDialog1.Filter = "All Files (*.*)|*.*|PhotoMesa Library File(*.photomesadb)|*.photomesadb";
            this.saveFileDialog1.FilterIndex = 2;
            this.saveFileDialog1.InitialDirectory = "C:\\Documents and Settings\\Alex\\My Documents";
            this.saveFileDialog1.RestoreDirectory = true;
            this.saveFileDialog1.Title = "Save PhotoMesa Library As";
            // 
            // FrmPhotoMesa
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(1068, 646);
            this.Controls.Add(this.pbPhotoMesa);
            this.Controls.Add(this.panelPhotoContainer);
            this.Controls.Add(this.HSplitterPM);
            this.Controls.Add(this.panelThumbnailsContainer);
            this.Controls.Add(this.VSplitterPM);
            this.Controls.Add(this.panelCollectionsContainer);
            this.Controls.Add(this.statusBarPM);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Menu = this.mainMenuPM;
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "FrmPhotoMesa";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PhotoMesa ";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmPhotoMesa_KeyDown);
            this.Resize += new System.EventHandler(this.FrmPhotoMesa_Resize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmPhotoMesa_Closing);
            this.Load += new System.EventHandler(this.FrmPhotoMesa_Load);
            ((System.ComponentModel.ISupportInitialize)(this.sbpMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpProgress)).EndInit();
            this.panelCollectionsContainer.ResumeLayout(false);
            this.panelCollectionsPanel.ResumeLayout(false);
            this.tabControlLV.ResumeLayout(false);
            this.tabSearchResults.ResumeLayout(false);
            this.collapsibleBarSearch.ResumeLayout(false);
            this.collapsiblePanelFreeText.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.collapsiblePanelFolder.ResumeLayout(false);
            this.panelSearchFolderControl.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.tabAnnotation.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.collapsibleBarAnnotation.ResumeLayout(false);
            this.collapsiblePanelAnnotationPeople.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.Panel2.ResumeLayout(false);
            this.collapsiblePanelAnnotationCategories.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.Panel3.ResumeLayout(false);
            this.panelLVHeader.ResumeLayout(false);
            this.panelThumbnailsContainer.ResumeLayout(false);
            this.panelCVHeader.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panelToolBarCV.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCVSlider)).EndInit();
            this.panelPhotoContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
	}
}
