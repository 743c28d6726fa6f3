/*
 * Sets up the main photo library window. It declares the window's controls and working state. Its
 * constructor subscribes to photo, person and category events raised by lists reached through the
 * Library type, then starts the autosave timer. InitializePanels builds the thumbnail control in
 * code, attaches the shared category tree, gives four lists their column sorters, creates a
 * caption text box and hooks the photo info panel events. InitializePanels reads fields such as
 * panelThumbnailsPanel, lstPeople, collapsibleBarSearch and photopanel, so those must already hold
 * controls when it runs. The model and this form share one category tree object, so settings
 * applied to it here change that object itself.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Windows.Forms;
using System.Threading;
using NeoPhotoMesaModel;
using NeoPhotoMesaView;
using SharpLibrary.WinControls;
using Fenrofen.PhotoMesaControl;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace NeoPhotoMesaView
{
    public partial class FrmPhotoMesa : System.Windows.Forms.Form
    {
        #region Properties
        /// <summary>
        /// Name of the currently open library. It is stored as given, with no check on the value.
        /// </summary>
        public string LibraryName
        {
            get { return libraryName; }
            set { libraryName = value; }
        }
        /// <summary>
        /// Read-only view of the window state object. Callers get the same instance this form
        /// holds, not a copy.
        /// </summary>
        public NeoPhotoMesaState PhotoMesaState
        {
            get { return windowstate; }
        }
        #endregion
        #region Fields
        /// <summary>
        /// These three fields have no access modifier, so they are private. The same holds for
        /// treeListViewCategory, treeListViewFolder, listViewMonth and listViewYear further down.
        /// </summary>
        SharpLibrary.WinControls.CollapsibleBar collapsibleBarSearch;
        SharpLibrary.WinControls.CollapsibleBar collapsibleBarAnnotation;
        /// <summary>
        /// The thumbnail control is assigned in InitializePanels, which also hooks its events.
        /// Until then this field is null.
        /// </summary>
        Fenrofen.PhotoMesaControl.PMControl pmControlThumbnails;
        private System.Windows.Forms.StatusBar statusBarPM;
        private System.Windows.Forms.MainMenu mainMenuPM;
        private System.Windows.Forms.MenuItem mnuEdit;
        private System.Windows.Forms.MenuItem mnuView;
        private System.Windows.Forms.MenuItem mnuHelp;
        /// <summary>
        /// Fields marked internal can be read and changed by any type in the same assembly, not
        /// only by this form. Changes made from outside bypass this form's own handlers.
        /// </summary>
        internal System.Windows.Forms.Panel panelCollectionsContainer;
        internal System.Windows.Forms.Panel panelLVHeader;
        internal System.Windows.Forms.TextBox lblCollectionsPanel;
        internal System.Windows.Forms.TextBox txtSearch;
        internal System.Windows.Forms.Splitter VSplitterPM;
        internal System.Windows.Forms.Panel panelThumbnailsContainer;
        internal System.Windows.Forms.Panel panelThumbnailsPanel;
        internal System.Windows.Forms.Panel panelCVHeader;
        internal System.Windows.Forms.TextBox lblThumbnailsPanel;
        internal System.Windows.Forms.Panel panelCollectionsPanel;
        internal System.Windows.Forms.Splitter HSplitterPM;
        internal System.Windows.Forms.Panel panelPhotoContainer;
        /// <summary>
        /// This is the people list on the annotation side. InitializePanels gives it a sorter built
        /// with "PeopleAnnotation", which is a different setup from the search list below.
        /// </summary>
        internal ListViewPeopleAnnotation lstPeople;
        internal System.Windows.Forms.Panel Panel2;
        internal System.Windows.Forms.TextBox txtLast;
        internal System.Windows.Forms.TextBox txtFirst;
        internal System.Windows.Forms.Button btnCreateName;
        internal System.Windows.Forms.Label lblPeople;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.Button btnDeleteName;
        internal System.Windows.Forms.Button btnEditName;
        internal System.Windows.Forms.Panel Panel3;
        internal System.Windows.Forms.Button btnCategoryDelete;
        private System.Windows.Forms.Panel panelCategoryTree;
        internal System.Windows.Forms.ImageList ImageListPM;
        private System.Windows.Forms.MenuItem mnuFile;
        private System.Windows.Forms.MenuItem mnuOpenLibrary;
        private System.Windows.Forms.MenuItem mnuSeparator3;
        private System.Windows.Forms.MenuItem mnuExportLibrary;
        private System.Windows.Forms.MenuItem mnuExportEmail;
        private System.Windows.Forms.MenuItem mnuExportWeb;
        private System.Windows.Forms.MenuItem mnuSeparator4;
        private System.Windows.Forms.MenuItem mnuPageSetup;
        private System.Windows.Forms.MenuItem mnuPrintPreview;
        private System.Windows.Forms.MenuItem mnuPrint;
        private System.Windows.Forms.MenuItem mnuSeparator6;
        private System.Windows.Forms.MenuItem mnuExit;
        private System.Windows.Forms.StatusBarPanel sbpMessage;
        private System.Windows.Forms.StatusBarPanel sbpProgress;
        private System.Windows.Forms.ProgressBar pbPhotoMesa;
        private System.Windows.Forms.TabPage tabAnnotation;
        internal System.Windows.Forms.ColumnHeader chFirst;
        private System.Windows.Forms.ColumnHeader chLast;
        private System.Windows.Forms.ColumnHeader chNumber;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Button btnCloseLV;
        private System.Windows.Forms.Button btnCloseCV;
        private System.Windows.Forms.TabControl tabControlLV;
        private System.Windows.Forms.Panel panelToolBarCV;
        private System.Windows.Forms.Button btnCVZoomIn;
        private System.Windows.Forms.Button btnCVZoomOut;
        /// <summary>
        /// The constructor sets this timer's interval from Globals.AutoSaveInterval and only then
        /// enables it. Any change to that order would let the first interval run with the designer
        /// value.
        /// </summary>
        private System.Windows.Forms.Timer timerAutoSave;
        private System.Windows.Forms.MenuItem mnuCollectionsPanel;
        private System.Windows.Forms.MenuItem mnuThumbnailsPanel;
        private System.Windows.Forms.MenuItem mnuPhotoPanel;
        private System.Windows.Forms.MenuItem mnuRotateLeft;
        private System.Windows.Forms.MenuItem mnuRotateRight;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem mnuNextPhoto;
        private System.Windows.Forms.MenuItem mnuPreviousPhoto;
        internal System.Windows.Forms.Panel panel6;
        internal System.Windows.Forms.Button btnCategoryEdit;
        internal System.Windows.Forms.Button btnNewCategory;
        internal System.Windows.Forms.Button btnNewNode;
        private System.Windows.Forms.ContextMenu contextMenuCategory;
        private System.Windows.Forms.ContextMenu contextMenuPeople;
        private System.Windows.Forms.Timer timerSlideShow;
        private System.Windows.Forms.MenuItem menuItemSlideShow;
        private System.Windows.Forms.MenuItem menuItemEditDeletePhotosFromLibrary;
        private System.Windows.Forms.MenuItem menuItemEditSelectAll;
        private System.Windows.Forms.MenuItem menuItemPhotoMesaStyles;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.Panel panelLVInfo;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.ColumnHeader columnHeader12;
        /// <summary>
        /// The people list in the search panel. InitializePanels gives it a sorter made with the
        /// parameterless constructor, unlike lstPeople.
        /// </summary>
        private ListViewPeople lstSearchPeople;
        private System.Windows.Forms.ColumnHeader columnHeader13;
        private System.Windows.Forms.TabPage tabSearchResults;
        private System.Windows.Forms.MenuItem menuItem22;
        private System.Windows.Forms.RadioButton radioScroll;
        private System.Windows.Forms.RadioButton radioZoom;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.MenuItem menuItem69;
        private System.Windows.Forms.MenuItem menuItemSortThumbnailsBy;
        private System.Windows.Forms.MenuItem menuItemGroupThumbnailsBy;


        private ExplorerTreeFolder explorerTreeFolder;
        /// <summary>
        /// The constructor and InitializePanels reach photoList, personList and categoryTree
        /// through the Library type itself, not through this instance field.
        /// </summary>
        private NeoPhotoMesaModel.Library library;
        /// <summary>
        /// Backing field returned by PhotoMesaState. Whatever object it holds is handed out
        /// directly to callers.
        /// </summary>
        private NeoPhotoMesaState windowstate;
        TreeListViewCategory treeListViewCategory;
        TreeListViewFolder treeListViewFolder;
        /// <summary>
        /// Point is a struct, so LabelDragStart and LabelDragEnd hold (0,0) until they are
        /// assigned. LabelDrag starts false.
        /// </summary>
        private System.Drawing.Point LabelDragStart;
        private System.Drawing.Point LabelDragEnd;
        /// <summary>
        /// Backing field for LibraryName. It starts as null, not as an empty string, until a value
        /// is set.
        /// </summary>
        private string libraryName;
        private bool LabelDrag = false;
        /// <summary>
        /// Starts null. Together with SlideShowFileIndex at -1, no slide show file is selected when
        /// the form is created.
        /// </summary>
        private string[] SlideShowFiles;
        /// <summary>
        /// Starts at -1, which is outside any valid index into SlideShowFiles.
        /// </summary>
        private int SlideShowFileIndex = -1;
        /// <summary>
        /// InitializePanels points this field at Library.categoryTree. After that it is the same
        /// object the model owns and the constructor subscribed to, not a separate tree.
        /// </summary>
        private NeoPhotoMesaModel.CategoryTree tvCategory;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        /// <summary>
        /// Integer counter that starts at zero with each new form.
        /// </summary>
        private int savecount = 0;
        /// <summary>
        /// An untyped ArrayList, so it accepts objects of any type.
        /// </summary>
        private System.Collections.ArrayList photoinfochangedQue = new ArrayList();
        private System.Windows.Forms.ColumnHeader columnHeader14;
        private System.Windows.Forms.ColumnHeader columnHeader15;
        private System.Windows.Forms.ColumnHeader columnHeader16;
        private System.Windows.Forms.ColumnHeader columnHeader17;
        /// <summary>
        /// Field initializers run before the constructor body. This query object therefore already
        /// exists when InitializeComponent is called.
        /// </summary>
        private SearchQuery searchQuery = new SearchQuery();
        /// <summary>
        /// Starts null, meaning no thumbnail is marked as highlighted when the form opens.
        /// </summary>
        private Fenrofen.PhotoMesaControl.PMImage HilitedImage = null;
        /// <summary>
        /// Starts false; set when a new library is created.
        /// </summary>
        private bool NewLibrary = false;
        /// <summary>
        /// Starts false with each new form, like NewLibrary above.
        /// </summary>
        private bool manualmode = false;
        private SharpLibrary.WinControls.CollapsiblePanel collapsiblePanelFolder;
        private SharpLibrary.WinControls.CollapsiblePanel collapsiblePanelPeople;
        private SharpLibrary.WinControls.CollapsiblePanel collapsiblePanelCategories;
        private SharpLibrary.WinControls.CollapsiblePanel collapsiblePanelYear;
        private SharpLibrary.WinControls.CollapsiblePanel collapsiblePanelMonth;
        private SharpLibrary.WinControls.CollapsiblePanel collapsiblePanelAnnotationPeople;
        private SharpLibrary.WinControls.CollapsiblePanel collapsiblePanelAnnotationCategories;
        ListViewMonth listViewMonth;
        ListViewYear listViewYear;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnResetSearch;
        private SharpLibrary.WinControls.ImageListEx imageListEx1;
        private System.Windows.Forms.ContextMenu contextMenuSearchPeople;
        private System.Windows.Forms.ContextMenu contextMenuSearchCategory;
        private System.Windows.Forms.MenuItem menuItemDefaultPeopleSearch;
        private System.Windows.Forms.MenuItem menuItemDefaultPeopleSearchAnd;
        private System.Windows.Forms.MenuItem menuItemDefaultPeopleSearchOr;
        private System.Windows.Forms.MenuItem menuItemDefaultCategorySearch;
        private System.Windows.Forms.MenuItem menuItemDefaultCategorySearchAnd;
        private System.Windows.Forms.MenuItem menuItemDefaultCategorySearchOr;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.MenuItem menuItemGroupByCategory;
        private System.Windows.Forms.MenuItem menuItemGroupByFolder;
        private System.Windows.Forms.MenuItem menuItemGroupByPeople;
        private System.Windows.Forms.MenuItem menuItemGroupByYear;
        private System.Windows.Forms.MenuItem menuItemGroupByMonth;
        private System.Windows.Forms.MenuItem menuItemGroupByNone;
        private System.Windows.Forms.Button buttonGroupBy;
        private System.Windows.Forms.Button buttonSortBy;
        private System.Windows.Forms.ContextMenu contextMenuSortBy;
        private System.Windows.Forms.MenuItem menuItemDateAsc;
        private System.Windows.Forms.MenuItem menuItemDateDsc;
        private System.Windows.Forms.MenuItem menuItemNameAsc;
        private System.Windows.Forms.MenuItem menuItemNameDsc;
        private System.Windows.Forms.MenuItem menuItemNOPAsc;
        private System.Windows.Forms.MenuItem menuItemNOPDsc;
        private System.Windows.Forms.MenuItem menuItemNOCAsc;
        private System.Windows.Forms.MenuItem menuItemNOCDsc;
        private System.Windows.Forms.MenuItem menuItemAspectRatioAsc;
        private System.Windows.Forms.MenuItem menuItemAspectRatioDsc;
        private System.Windows.Forms.ContextMenu contextMenuGroupBy;
        private System.Windows.Forms.ContextMenu contextMenuPMImage;
        private System.Windows.Forms.MenuItem menuItemPMImageDelete;
        private System.Windows.Forms.MenuItem menuItemPMImageRotateLeft;
        private System.Windows.Forms.MenuItem menuItemPMImageRotateRight;
        private System.Windows.Forms.MenuItem menuItem19;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.TextBox txtThumbnailCaption;
        /// <summary>
        /// InitializePanels subscribes to this panel's open and closed events. The field must refer
        /// to a created panel before that method runs, or the subscriptions throw.
        /// </summary>
        private PhotoPanel photopanel;
        private System.Windows.Forms.Button buttonSortGroupBy;
        private System.Windows.Forms.ContextMenu contextMenuSortGroupBy;
        private System.Windows.Forms.MenuItem menuItemStartingDateAsc;
        private System.Windows.Forms.MenuItem menuItemStartingDateDsc;
        private System.Windows.Forms.MenuItem menuItemEndingDateAsc;
        private System.Windows.Forms.MenuItem menuItemEndingDateDsc;
        private System.Windows.Forms.MenuItem menuItemtitleAsc;
        private System.Windows.Forms.MenuItem menuItemTitleDsc;
        private System.Windows.Forms.MenuItem menuItemNumberOfPhotosAsc;
        private System.Windows.Forms.MenuItem menuItemNumberOfPhotosDsc;
        private System.Windows.Forms.MenuItem menuItem13;
        private System.Windows.Forms.MenuItem menuItemPMImageCaption;
        private System.Windows.Forms.CheckBox checkShowIndexedFolders;
        private System.Windows.Forms.MenuItem menuItem16;
        private System.Windows.Forms.ColumnHeader chTime;
        private System.Windows.Forms.ColumnHeader chHotKey;
        private System.Windows.Forms.MenuItem menuItemSetPeopleHotkey;
        private System.Windows.Forms.MenuItem menuItemSortByDateAsc;
        private System.Windows.Forms.MenuItem menuItemSortByDateDsc;
        private System.Windows.Forms.MenuItem menuItemSortByFileNameAsc;
        private System.Windows.Forms.MenuItem menuItemSortByFileNameDsc;
        private System.Windows.Forms.MenuItem menuItemSortByNOPAsc;
        private System.Windows.Forms.MenuItem menuItemSortByNOPDsc;
        private System.Windows.Forms.MenuItem menuItemSortByNOCAsc;
        private System.Windows.Forms.MenuItem menuItemSortByNOCDsc;
        private System.Windows.Forms.MenuItem menuItemSortByAspectRatioAsc;
        private System.Windows.Forms.MenuItem menuItemSortByAspectRatioDsc;
        private System.Windows.Forms.MenuItem menuItemSortGroupByStartingDateAsc;
        private System.Windows.Forms.MenuItem menuItemSortGroupByStartingDateDsc;
        private System.Windows.Forms.MenuItem menuItemSortGroupByEndingDateDsc;
        private System.Windows.Forms.MenuItem menuItemSortGroupByTitleAsc;
        private System.Windows.Forms.MenuItem menuItemSortGroupByTitleDsc;
        private System.Windows.Forms.MenuItem menuItemSortGroupByNOPAsc;
        private System.Windows.Forms.MenuItem menuItemSortGroupByNOPDsc;
        private System.Windows.Forms.MenuItem menuItemSortGroupByEndingDateAsc;
        private System.Windows.Forms.MenuItem menuItemSortGroupsBy;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.MenuItem menuItemGroupThumbnailsByNone;
        private System.Windows.Forms.MenuItem menuItemGroupThumbnailsByFolder;
        private System.Windows.Forms.MenuItem menuItemGroupThumbnailsByCategory;
        private System.Windows.Forms.MenuItem menuItemGroupThumbnailsByPeople;
        private System.Windows.Forms.MenuItem menuItemGroupThumbnailsByYear;
        private System.Windows.Forms.MenuItem menuItemGroupThumbnailsByMonth;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.MenuItem menuItem18;
        private System.Windows.Forms.MenuItem menuItemFavorite;
        private System.Windows.Forms.MenuItem menuItemHidden;
        private System.Windows.Forms.MenuItem menuItem15;
        private System.Windows.Forms.MenuItem menuItemEnhancedSorting;
        private ContextMenu contextMenuUnidexFolder;
        private MenuItem menuItemUnindexFoldersAndSubfolders;
        private MenuItem menuItemPMImagePrint;
        private MenuItem menuItemChangeDate;
        private MenuItem menuItem5;
        private MenuItem menuItemPhotoInfoPanel;
        private MenuItem menuItemAddImageFromFoldersAndSubfolders;
        private MenuItem menuItem29;
        private MenuItem menuItem27;
        private MenuItem menuItemShowAllPhotos;
        private MenuItem menuItemShowUnhiddenPhotos;
        private MenuItem menuItemShowFavoritePhotosOnly;
        private MenuItem menuItemProperties;
        private MenuItem menuItem17;
        private MenuItem menuItem30;
        private MenuItem menuItem31;
        private MenuItem menuItemShowRepresentativePhotos;
        private MenuItem menuItem1;
        private TrackBar trackBarCVSlider;
        private Label label2;
        private Label label3;
        private MenuItem menuItemMoveCategoryTo;
        private MenuItem menuItemRefreshPhotos;
        private MenuItem menuOpenFolder;
        internal Button btnMove;
        private Label label4;
        private Label label5;
        private Label label6;
        private FolderBrowserDialog folderBrowserDialog1;
        private Panel panel9;
        private MenuItem mnuNewLibrary;
        private MenuItem mnuSaveLibraryAs;
        private MenuItem menuItem7;
        private Label label7;
        private Panel panelSearchFolder;
        private SaveFileDialog saveFileDialog1;
        private MenuItem menuItem3;
        private MenuItem menuItemFinalPanel;
        private MenuItem menuItemZoomMode;
        private MenuItem mnuSaveLibrary;
        private MenuItem menuItemHelp;
        private Panel panelSearchFolderControl;
        private Button btnClearFolder;
        private Panel panel10;
        private CheckBox checkBoxSubfolders;
        private Panel panel12;
        private CollapsiblePanel collapsiblePanelFreeText;
        private Label label8;
        private Button btnHome;
        /// <summary>
        /// Holds event data of the thumbnail control's ImageEventArgs type rather than a plain
        /// mouse position.
        /// </summary>
        private ImageEventArgs MouseOverPMImage;
        private MenuItem menuItemEditUnselectAll;
        private MenuItem menuItemPMImageFullScreen;
        private MenuItem menuItem9;
        private MenuItem menuItemPMImageOpenFile;
        private MenuItem menuItemPMImageLocateOnDisk;
        private MenuItem menuItemEditLocateOnDIsk;
        private MenuItem menuItemEditOpenFile;
        private TextBox txtPeopleSearch;
        private Label label1;
        /// <summary>
        /// PMImage reference that starts null.
        /// </summary>
        private PMImage edittedimage;
        #endregion
        #region Constructor
        /// <summary>
        /// Builds the main form and ties it to the library model. InitializeComponent must run
        /// first, because everything below uses the controls and timers it creates.
        /// </summary>
        public FrmPhotoMesa()
        {
            InitializeComponent();
            // Appends the version to the title that InitializeComponent has already set. Moving
            // this above that call would let the designer title overwrite it.
            this.Text += Globals.SoftwareVersion;
            // Library.photoList, personList and categoryTree are reached through the type, not an
            // instance, so these subscriptions are on static members. They hold a reference to
            // this form for as long as those lists live. Every FrmPhotoMesa created adds another
            // set of handlers.
            NeoPhotoMesaModel.Library.photoList.PhotoAdded += new PhotoAddedEventHandler(photoList_PhotoAdded);
            NeoPhotoMesaModel.Library.photoList.PhotoRemoved += new PhotoRemovedEventHandler(photoList_PhotoRemoved);

            // Person add, remove and update events keep the people lists on this form in step with
            // the model.
            NeoPhotoMesaModel.Library.personList.PersonAdded += new PersonAddedEventHandler(personList_PersonAdded);
            NeoPhotoMesaModel.Library.personList.PersonRemoved += new PersonRemovedEventHandler(personList_PersonRemoved);
            NeoPhotoMesaModel.Library.personList.PersonUpdated += new PersonUpdatedEventHandler(personList_PersonUpdated);

            // Category events keep the category views in step with the shared category tree.
            NeoPhotoMesaModel.Library.categoryTree.CategoryAdded += new CategoryAddedEventHandler(categoryTree_CategoryAdded);
            NeoPhotoMesaModel.Library.categoryTree.CategoryRemoved += new CategoryRemovedEventHandler(categoryTree_CategoryRemoved);
            NeoPhotoMesaModel.Library.categoryTree.CategoryUpdated += new CategoryUpdatedEventHandler(categoryTree_CategoryUpdated);

            // The interval is set before the timer is enabled, so the first tick already uses
            // Globals.AutoSaveInterval. The timer starts only once every model subscription above
            // is in place.
            timerAutoSave.Interval = Globals.AutoSaveInterval;
            timerAutoSave.Enabled = true;
        }

        #endregion
        #region Private methods
        /// <summary>
        /// Initialize the panels of the main window.
        /// </summary>
        private void InitializePanels()
        {
            // The thumbnail control is created in code rather than by the designer. It fills
            // panelThumbnailsPanel and is wired to this form's handlers for focus, hover, mouse,
            // key and hi-res image changes.
            pmControlThumbnails = new PMControl();
            // Setting Parent already places the control in panelThumbnailsPanel's Controls
            // collection. Dock Fill then makes it resize together with that panel.
            pmControlThumbnails.Parent = panelThumbnailsPanel;
            pmControlThumbnails.Dock = DockStyle.Fill;
            // The background colour comes from Globals rather than from the designer. Changing
            // that setting changes the colour of every thumbnail control created here.
            pmControlThumbnails.BackColor = Globals.ThumbnailsPanelBackColor;
            panelThumbnailsPanel.Controls.Add(pmControlThumbnails);
            // Each call to InitializePanels creates a new PMControl and wires it again. Running
            // the method twice would leave two thumbnail controls in the panel.
            pmControlThumbnails.FocusImageChanged += new System.EventHandler(this.pmControlThumbnails_FocusChanged);
            pmControlThumbnails.ImageHover += new ImageEventHandler(pmControlThumbnails_ImageHover);
            pmControlThumbnails.KeyDown += new KeyEventHandler(pmControlThumbnails_KeyDown);
            // This MouseMove takes an ImageEventHandler, not the standard MouseEventHandler. It is
            // therefore the thumbnail control's own event, which carries image data.
            pmControlThumbnails.MouseMove += new ImageEventHandler(pmControlThumbnails_MouseMove);
            pmControlThumbnails.MouseEnter += new EventHandler(pmControlThumbnails_MouseEnter);
            pmControlThumbnails.MouseLeave += new EventHandler(pmControlThumbnails_MouseLeave);
            // Hi-res image changes are reported through the same ImageEventHandler type as hover
            // and mouse move, so all three handlers receive ImageEventArgs.
            pmControlThumbnails.HiresImageChanged += new ImageEventHandler(pmControlThumbnails_HiresImageChanged);
            // The image utility is assigned before ResizeContents, so any layout work done by that
            // call already has it.
            pmControlThumbnails.ImageUtil = new EXIFUtil();
            // ResizeContents runs after the control is docked and parented. Any size it works from
            // is then the size of panelThumbnailsPanel, not the control's default size.
            pmControlThumbnails.ResizeContents();

            //Panel TheCategoryTree
            tvCategory = Library.categoryTree;
            tvCategory.Dock = DockStyle.Fill;
            // Fill docking with a single border makes the tree take the whole of
            // panelCategoryTree.
            tvCategory.BorderStyle = BorderStyle.FixedSingle;
            // Dropping onto the tree is switched off, but ItemDrag is still handled further down.
            // Windows Forms raises ItemDrag whatever AllowDrop is set to, so drags can start from
            // the tree even though the tree does not accept drops.
            tvCategory.AllowDrop = false;
            // With check boxes on, the AfterCheck handler below is raised whenever a node's
            // checked state changes.
            tvCategory.CheckBoxes = true;
            // Right-clicks on the category tree open contextMenuCategory.
            tvCategory.ContextMenu = contextMenuCategory;
            // A Windows Forms control can have only one parent. Adding the shared tree here moves
            // it out of any container it was in before.
            panelCategoryTree.Controls.Add(tvCategory);
            // These subscriptions are on the shared tree object. Running this method again would
            // attach each handler a second time, and every label edit, mouse-down, drag or check
            // event would then reach its handler twice.
            tvCategory.AfterLabelEdit += new NodeLabelEditEventHandler(tvCategory_AfterLabelEdit);
            tvCategory.MouseDown += new MouseEventHandler(tvCategory_MouseDown);
            tvCategory.ItemDrag += new ItemDragEventHandler(tvCategory_ItemDrag);
            // AfterCheck fires for check changes on any node. That includes changes made in code,
            // not only clicks by the user.
            tvCategory.AfterCheck += new TreeViewEventHandler(tvCategory_AfterCheck);

            // Each list gets its own ListViewColumnSorter instance. The string passed to the
            // constructor is the only difference between these setups.
            lstPeople.ListViewItemSorter = new ListViewColumnSorter("PeopleAnnotation");

            lstSearchPeople.ListViewItemSorter = new ListViewColumnSorter();

            // The month list gets a sorter built with "Month", while the year list below uses the
            // parameterless constructor, the same as lstSearchPeople.
            listViewMonth.ListViewItemSorter = new ListViewColumnSorter("Month");

            listViewYear.ListViewItemSorter = new ListViewColumnSorter();

            // This caption box is created here but not added to any container in this method. Its
            // KeyDown and LostFocus handlers end caption editing.
            txtThumbnailCaption = new TextBox();
            txtThumbnailCaption.KeyDown += new KeyEventHandler(txtThumbnailCaption_KeyDown);
            // LostFocus fires however focus leaves the box, by mouse or keyboard. Caption editing
            // therefore ends even when no key was pressed.
            txtThumbnailCaption.LostFocus += new EventHandler(txtThumbnailCaption_LostFocus);

            // The scroll bar may not exist yet, so the style is applied only when it is there.
            if (collapsibleBarAnnotation.VerticalScrollBar != null)
                collapsibleBarAnnotation.VerticalScrollBar.Style = ScrollBarExStyle.Visual2005;
            if (collapsibleBarSearch.VerticalScrollBar != null)
                collapsibleBarSearch.VerticalScrollBar.Style = ScrollBarExStyle.Visual2005;

            // Handlers for the photo info panel opening and closing.
            photopanel.PhotoInfoPanelClosed +=new EventHandler(photopanel_PhotoInfoPanelClosed);
            photopanel.PhotoInfoPanelOpen += new EventHandler(photopanel_PhotoInfoPanelOpen);
        }
        #endregion
    }
}
