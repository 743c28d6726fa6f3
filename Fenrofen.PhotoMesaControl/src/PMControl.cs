/*
 * Hosts a zoomable photo browser: a user control that wraps a Piccolo canvas inside a scrollable
 * container, keeps groups of images on a layout layer, and routes mouse, key, paint and hover
 * activity out through its own events. The layout style decides how the camera is driven: TreeMap
 * keeps a fixed, non-scrolling view that is zoomed by changing the camera's view bounds, while
 * Column enables vertical scrolling and forces Selection input. Most setters follow the same
 * pattern: store the value, redo layout or invalidate, then have the thumbnail manager recompute
 * thumbnail levels. BeginUpdate and EndUpdate defer that recomputation while many groups are
 * added, and the selection, focus and path tables are shared state that RemoveAllGroups resets
 * together.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;
using SWF = System.Windows.Forms;
using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Nodes;
using UMD.HCIL.Piccolo.Util;
using UMD.HCIL.Piccolo.Event;
using UMD.HCIL.PiccoloX.Components;

namespace Fenrofen.PhotoMesaControl {
  /// <summary>
  /// PMControl
  /// A UserControl with a Scrollbar and a PCanvas.
  /// </summary>
  public class PMControl : System.Windows.Forms.UserControl, System.Collections.IEnumerable
  {
    /// <summary>
    /// TreeMap turns scrolling off, and Column turns vertical scrolling on and allows only
    /// Selection input; Row has no branch of its own in this class's switches, so choosing it only
    /// relays out and resets the view.
    /// </summary>
    public enum LayoutStyles
    {
      TreeMap,
      Column,
      Row
    }

    public enum NavIndicatorStyles
    {
      Outline,
      OutlineBlock,
      Block,
    }

    public enum InputModes
    {
      Navigation,
      Selection
    }

    public enum DropShadowStyles
    {
      Never,
      NotWhileZooming,
      Always
    }

    public enum DecoratorStyles
    {
      None,
      Frame
    }

    private System.ComponentModel.Container components = null;
    
    /// <summary>
    /// Set by BeginUpdate and cleared by EndUpdate; while true, AddGroup skips its per-group
    /// thumbnail level update so the work is done once at the end.
    /// </summary>
    protected bool delayUpdate = false;

    protected PMScrollableControl scrollableControl;
    internal LayoutLayer layoutLayer;
    /// <summary>
    /// Image aspect ratio, seeded from the default constant and only stored and returned here
    /// through ImageAspectRatio.
    /// </summary>
    protected float iar;
    /// <summary>
    /// Zoom factor: in TreeMap the camera shows a view rectangle of canvas size divided by this
    /// value, and in Column the layout is redone at the new value; each style has its own lower
    /// clamp.
    /// </summary>
    protected float magnification;

    protected PMGroup selectedGroup;
    protected Color groupLabelColor;
    protected Color groupLabelSelectedColor;
    protected Pen imageSelectionPen;
    protected Pen imageFocusPen;
    protected Pen imageHilitePen;
    protected Brush imageUnloadedBrush;
    protected Brush imageBackgroundBrush;
    protected Pen imageLinePen;
    protected Font imageFont;
    protected Font imageLabelFont;
    protected Brush imageTextBrush;

    // Parent layer for decorators
    protected PLayer decoratorLayer;

    /// <summary>
    /// Focusing an image through FocusImage also marks it selected, so the focus image is also in
    /// the selected set when it is set.
    /// </summary>
    protected PMImage focusImage; // pointer to image currently being explored
    
    protected long startFPSTime;

    internal PMImageList selectedImages = new PMImageList();
    
    internal ThumbnailManager thumbnailManager;

    protected int previewSize = Constants.THUMB_WIDTHS[2];
    protected DropShadowStyles dropShadowStyle;
    protected bool showPreview = true;
    protected bool showTip = true;

    protected InputModes inputMode;
    protected float spaceBetweenImages = 0.1f;
    protected int spaceBetweenGroups = 10;
    protected LayoutStyles layoutStyle;
    protected DecoratorStyles decoratorStyle;
    protected NavIndicatorStyles navIndicatorStyle;

    // input event handlers
    internal NavigationEventHandler navigationEventHandler;
    internal SelectionEventHandler  selectionEventHandler;

    // mouse tip event handlers
    internal LabelEventHandler labelEventHandler;

    // library user provides this for data/file management
    protected PMImageUtil imageUtil;

    /// <summary>
    /// Maps a path to either one PMImage or a PMImageList; GetPMImages accepts both shapes, and
    /// RemoveAllGroups clears it.
    /// </summary>
    protected Hashtable pathTable = new Hashtable();

    protected bool repImageMode = false;

    // user set comparer used for sorting
    protected IComparer comparer;

    protected bool navigating = false;

    /// <summary>
    /// -1 means frame-rate monitoring is off; StartFrameRateMonitoring sets it to 0 and
    /// FramePainted counts up from there.
    /// </summary>
    protected int numFrames = -1;
    /// <summary>
    /// Stays -1 until at least one frame has been counted after monitoring starts, and returns to
    /// -1 when monitoring ends.
    /// </summary>
    protected float currentFPS = -1f;

    protected Cursor cursor = Cursors.Hand;

    protected bool monitorFrameRate = false;

    protected int minImageWidthForTitleOrCaption = Constants.MIN_IMAGE_WIDTH_FOR_TITLE_OR_CAPTION;

    protected int minImageWidthForLabel = Constants.MIN_IMAGE_WIDTH_FOR_LABEL;

    protected Bitmap favoriteIcon;

    protected int imageHoverTime = Constants.IMAGE_HOVER_TIME;

    /// <summary>
    /// Called whenever the SelectedImages set is changed
    /// </summary>
    public event EventHandler SelectedImageChanged;


    /// <summary>
    /// Called whenever the FocusImage is changed
    /// </summary>
    public event EventHandler FocusImageChanged;

    /// <summary>
    /// Called whenever the user changes magnification
    /// </summary>
    public event EventHandler MagnificationChanged;

    /// <summary>
    /// Called whenever a "hires" image is loaded
    /// </summary>
    public event ImageEventHandler HiresImageChanged;

    /// <summary>
    /// Called whenever a key is pressed over the Canvas
    /// </summary>
    public new event KeyEventHandler KeyDown;

    /// <summary>
    /// Called whenever the mouse enters over the Canvas
    /// </summary>
    public new event EventHandler MouseEnter;

    /// <summary>
    /// Called whenever the mouse leaves the Canvas
    /// </summary>
    public new event EventHandler MouseLeave;

    /// <summary>
    /// Called when an image has been hovered over long enough, based
    /// on the ImageHoverTime.
    /// </summary>
    public event ImageEventHandler ImageHover;

    /// <summary>
    /// Called whenever mouse moves over an image
    /// </summary>
    public new event ImageEventHandler MouseMove;

    /// <summary>
    /// Called when PhotoMesa is drawn (by PhotoMesa's canvas' camera).  This is
    /// the earliest the client can draw overlays on top of PhotoMesa (without
    /// extending PhotoMesa's source code).
    /// </summary>
    public event System.Windows.Forms.PaintEventHandler PhotoMesaPaint;

    /// <summary>
    /// The order matters: the canvas must exist before InputMode, the label handler and the Canvas
    /// event hookups are touched, because each of them dereferences Canvas, which lives inside the
    /// scrollable control made by InitializeCanvas.
    /// </summary>
    public PMControl()
    {
      PDebug.DebugThreading = false;
      PDebug.DebugRegionManagement = false;

      InitializeComponent();

      // A thread's Name can be set only once, so the assignment throws if the current thread
      // already has one; the catch leaves that name in place and carries on.
      try {
        Thread.CurrentThread.Name = "Event Thread";
      } catch (Exception) { }

      thumbnailManager = new ThumbnailManager(this);

      // init instance variables
      layoutStyle = LayoutStyles.TreeMap;

      // choose a default image aspect ratio
      iar = Constants.DEFAULT_IMAGE_ASPECT_RATIO;
      magnification = 1.0f;

      imageUtil = null;

      navigationEventHandler = null;
      selectionEventHandler = null;
      labelEventHandler = null;

      selectedGroup = null;

      groupLabelColor = Constants.GROUP_LABEL_COLOR;
      groupLabelSelectedColor = Constants.GROUP_LABEL_SELECTED_COLOR;
      imageSelectionPen = new Pen(Constants.IMAGE_SELECTION_COLOR);
      imageFocusPen = new Pen(Constants.IMAGE_FOCUS_COLOR);
      imageHilitePen = new Pen(Constants.IMAGE_HILITE_COLOR);
      imageUnloadedBrush = new SolidBrush(Constants.IMAGE_UNLOADED_COLOR);
      imageBackgroundBrush = new SolidBrush(Constants.IMAGE_BACKGROUND_COLOR);
      imageLinePen = new Pen(Constants.IMAGE_LINE_COLOR);
      imageLinePen.Width = 0;
      imageFont = Constants.IMAGE_FONT;
      imageLabelFont = Constants.IMAGE_LABEL_FONT;
      imageTextBrush = new SolidBrush(Constants.IMAGE_TEXT_COLOR);

      decoratorStyle = DecoratorStyles.None;
      navIndicatorStyle = NavIndicatorStyles.OutlineBlock;

      favoriteIcon = new Bitmap(typeof(PMControl).Module.Assembly.GetManifestResourceStream("PhotoMesaControl.Resources.favorite-star.gif"));

      InitializeCanvas();

      dropShadowStyle = DropShadowStyles.NotWhileZooming;

      // Goes through the property setter so that the Navigation handler is created and attached to
      // the camera and the cursor is set; the layout style is still TreeMap here, so the Column
      // check does not throw.
      InputMode = InputModes.Navigation;

      // Initialize event handler for displaying tips.
      // This can be disabled by the user (using ShowTip)
      labelEventHandler = new LabelEventHandler(this);
      Canvas.Camera.AddInputEventListener(labelEventHandler);

      VScrollBar.Scroll += new ScrollEventHandler(this.VScrollBar_Scroll);
      Canvas.Paint += new PaintEventHandler(PMControl_CanvasPaint);
      Canvas.KeyDown += new KeyEventHandler(Canvas_KeyDown);
      Canvas.MouseEnter += new EventHandler(Canvas_MouseEnter);
      Canvas.MouseLeave += new EventHandler(Canvas_MouseLeave);

      // Mouse moves are tracked on the camera rather than on a node, so MouseTracker runs wherever
      // the pointer is and reports a null image when it is not over one.
      PBasicInputEventHandler mouseTracker = new PBasicInputEventHandler();
      mouseTracker.MouseMove = MouseTracker;
      Canvas.Camera.AddInputEventListener(mouseTracker);

      Canvas.DefaultRenderQuality = RenderQuality.LowQuality;
      Canvas.AnimatingRenderQuality = RenderQuality.LowQuality;
      Canvas.InteractingRenderQuality = RenderQuality.LowQuality;
      // All three render quality settings are low; this callback still adjusts text rendering on
      // the low-quality path so labels are anti-aliased.
      Canvas.LowRenderQuality = SetLowRenderQuality;

      // Clean up thumbnails from the old directory structure
      this.Load += new EventHandler(PMControl_Load);
    }

    /// <summary>
    /// Uses grid-fitted anti-aliasing when the canvas asks for grid-fit text, and plain
    /// anti-aliasing otherwise.
    /// </summary>
    private void SetLowRenderQuality(Graphics g) {
      g.TextRenderingHint = Canvas.GridFitText ? TextRenderingHint.AntiAliasGridFit : TextRenderingHint.AntiAlias;
    }

    /// <summary>
    /// Handle loading of thumbnail directory.
    /// Delete the old directory if it exists.
    /// </summary>
    private void PMControl_Load(object sender, EventArgs e) {
      // Runs once the control is loaded, so any message boxes shown by the cleanup appear after
      // the control exists.
      CleanOldThumbDir();
    }

    /// <summary>
    /// Called to explicitly remove a particular thumbnail from the thumb database.
    /// </summary>
    /// <param name="path"></param>
    public void RemoveThumb(string path) {
      this.ThumbnailManager.ThumbnailDB.RemoveThumb(path);
    }

    /// <summary>
    /// Deletes the whole ThumbsDir tree when it exists, and does nothing otherwise. The wait cursor
    /// and notice come first because the recursive delete can be slow. Any exception restores the
    /// cursor and shows a warning; since the directory is then still present, the same attempt
    /// repeats on the next Load.
    /// </summary>
    internal void CleanOldThumbDir() {
      // clean up old thumbnail storage from older versions of PhotoMesa
      if (System.IO.Directory.Exists(ThumbsDir)) {
        Cursor c = this.Cursor;
        try {
          // give user some feedback that something is happening
          // because this could take a while
          this.Cursor = Cursors.WaitCursor;
          MessageBox.Show(
            "Running new version of PhotoMesa for the first time.\nPlease wait while old thumbnails are removed.\nNew thumbnails will be generated in a new database",
            "PhotoMesa - Please Wait",
            MessageBoxButtons.OK,
            MessageBoxIcon.Information
            );
          System.IO.Directory.Delete(ThumbsDir, true);
          this.Cursor = c;
        } catch (System.Exception) {
          this.Cursor = c;
          MessageBox.Show(
            "Unable to remove old thumbs.\nPhotoMesa will attempt again the next time it is started.\nOr you can try manually removing the entire directory:\n" + ThumbsDir,
            "PhotoMesa - Warning",
            MessageBoxButtons.OK,
            MessageBoxIcon.Information
            );
        }
      }
    }

    /// <summary>
    /// Only does work when a MouseMove subscriber exists. The pointer position is turned into
    /// fractions of the image's bounds; for example, bounds starting at X 100 with width 200 and a
    /// pointer at X 150 give x = (150 - 100) / 200 = 0.25. The clamps keep both values within 0 to
    /// 1. Off an image, the event still fires, with a null image and 0, 0.
    /// </summary>
    internal void MouseTracker(object sender, PInputEventArgs e) {
      if (this.MouseMove != null) {
        PMImage pmImage = null;
        float x = 0;
        float y = 0;
        PNode pickedNode = e.PickedNode;
        if (pickedNode is PMImage.PMImageNode) {
          pmImage = (pickedNode as PMImage.PMImageNode).PMImage;
          x = (e.Position.X - pmImage.ImageBounds.X) / pmImage.ImageBounds.Width;
          y = (e.Position.Y - pmImage.ImageBounds.Y) / pmImage.ImageBounds.Height;
          // Just in case rounding off causes something to be > 1. Seen once.
          x = Math.Min(x, 1.0f);
          x = Math.Max(x, 0.0f);
          y = Math.Min(y, 1.0f);
          y = Math.Max(y, 0.0f);
        }
         ImageEventArgs imageArgs = new ImageEventArgs(pmImage, x, y);
        this.MouseMove(this, imageArgs);
      }
    }

    /// <summary>
    /// Lowercases the whole path before taking the extension, so "a.JPG" yields ".jpg" and matches,
    /// while a path with no extension yields an empty string and returns false. A null path throws
    /// from ToLower.
    /// </summary>
    public static bool ValidImageExtension(string imagePath) {
      string extension = System.IO.Path.GetExtension(imagePath.ToLower());
      if (extension.Equals(".jpg") ||
          extension.Equals(".jpeg") ||
          extension.Equals(".bmp") ||
          extension.Equals(".emf") ||
          extension.Equals(".gif") ||
          extension.Equals(".icon") ||
          extension.Equals(".ico") ||
          extension.Equals(".png") ||
          extension.Equals(".tif") ||
          extension.Equals(".tiff") ||
          extension.Equals(".wmf")) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Out-of-range indexes return null instead of throwing, so callers must check the result.
    /// </summary>
    public PMGroup this[int index] {
      get {
        if (index >= 0 && index < LayoutLayer.Count) {
          return LayoutLayer[index];
        }
        return null;
      }
    }

#region IEnumerable interface implementation

    public IEnumerator GetEnumerator() {
      return LayoutLayer.GetEnumerator();
    }

#endregion

#region Public methods

    /// <summary>
    /// Appends at the end by using the current group count as the insertion index.
    /// </summary>
    public void AddGroup(PMGroup group) {
      AddGroup(LayoutLayer.Count, group);
    }

    /// <summary>
    /// The group picks up the current representative-image mode before it is added. The camera is
    /// then reset to the identity view, so every add returns the user to the home view. Thumbnail
    /// levels are recomputed at once unless a BeginUpdate is in effect.
    /// </summary>
    public void AddGroup(int index, PMGroup group) {
      group.ShowRepImages = repImageMode;
      LayoutLayer.AddGroup(index, group);

      Canvas.Camera.ViewMatrix = new PMatrix();

      if(!UpdateDelayed) {
        thumbnailManager.UpdateThumbLevels();
      }
    }

    /// <summary>
    /// Images are deselected before the group leaves the layer so their selection state is cleared
    /// while they are still reachable; the focus image is not cleared here.
    /// </summary>
    public void RemoveGroup(PMGroup group) {
      foreach (PMImage image in group) {
        image.Selected = false;
      }

      LayoutLayer.RemoveGroup(group);
    }

    /// <summary>
    /// Images are disposed first, then the selection, hires images, focus and path table are
    /// cleared before the layer's children and any canvas child controls are removed. The handlers
    /// are reset last so they drop state that points at the removed images.
    /// </summary>
    public void RemoveAllGroups() {
      foreach(PMGroup group in LayoutLayer) {
        foreach (PMImage image in group) {
          image.Dispose();
        }
      }

      UnselectAllImages();
      thumbnailManager.UnloadHiresImages();
      FocusImage = null;
      pathTable.Clear();
      LayoutLayer.RemoveAllChildren();
      Canvas.Controls.Clear();

      if (navigationEventHandler != null) {
        navigationEventHandler.Reset();
      }
      if (selectionEventHandler != null) {
        selectionEventHandler.Reset();
      }
    }

    /// <summary>
    /// A plain flag, not a counter: nested Begin and End pairs end at the first EndUpdate.
    /// </summary>
    public void BeginUpdate() {
      delayUpdate = true;
    }

    /// <summary>
    /// Redoes what the skipped updates would have done: the whole layout, then titles, title bars
    /// and labels for each group and image, then scrollbars and thumbnail levels. Calling it
    /// without BeginUpdate is allowed and simply forces a full relayout.
    /// </summary>
    public void EndUpdate() {
      delayUpdate = false;
      LayoutLayer.DoLayoutChildren();

      foreach(PMGroup group in LayoutLayer) {
        group.LayoutTitle();
        group.LayoutTitleBar();
        
        foreach(PMImage image in group) {
          image.LayoutLabels();
        }
      }

      scrollableControl.UpdateScrollbars();
      thumbnailManager.UpdateThumbLevels();
      
    }

    /// <summary>
    /// Handlers are reset before the animation so no indicator or drag state survives, and the
    /// camera animates back to the identity view that AddGroup and ResizeContents also use as home.
    /// </summary>
    public void GoHome() {
      if (navigationEventHandler != null) {
        navigationEventHandler.Reset();
      }
      if (selectionEventHandler != null) {
        selectionEventHandler.Reset();
      }
      Canvas.Camera.AnimateViewToMatrix(new PMatrix(), Constants.ANIMATION_TIME);
      thumbnailManager.UpdateThumbLevels();
    }

    /// <summary>
    /// Returns the number of groups in the PMControl
    /// </summary>
    public int Count {
      get {
        return LayoutLayer.Count;
      }
    }

    /// <summary>
    /// Searches for the specified PMGroup, and returns the
    /// zero-based index of the first occurrence within the entire PMControl.
    /// </summary>
    public int IndexOf(PMGroup groupToFind) {
      // Walks the layer in order and compares each entry with ==, returning the first match's
      // position or -1 when the group is not present.
      int index = 0;
      foreach (PMGroup group in LayoutLayer) {
        if (group == groupToFind) {
          return index;
        }
        index++;
      }
      return -1;
    }

    /// <summary>
    /// Determines whether an element is in the PMControl.
    /// </summary>
    public bool Contains(PMGroup groupToFind) {
      if (IndexOf(groupToFind) != -1) {
        return true;
      } else {
        return false;
      }
    }

    /// <summary>
    /// returns the PMImage within this PMcontrol object, if any. 
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public PMImage GetPMImageAtPoint(int x, int y) {
      // The arguments are screen coordinates: they are converted to canvas client coordinates
      // before picking. The pick uses zero tolerance, and any picked node other than an image node
      // yields null.
      Point p = Canvas.PointToClient(new Point(x, y));
      PPickPath pickPath = Canvas.Camera.Pick(p.X, p.Y, 0);
      PMImage pmImage = null;
      if (pickPath.PickedNode is PMImage.PMImageNode) {
        pmImage = (pickPath.PickedNode as PMImage.PMImageNode).PMImage;
      }
      return pmImage;
    }

    /// <summary>
    /// Returns the navigation cursor
    /// </summary>
    public Cursor NavCursor {
      // The setter also applies the cursor to the canvas at once, while InputMode applies it to
      // the control when Navigation mode is entered.
      get {
        return cursor;
      }
      set {
        this.cursor = value;
        Canvas.Cursor = this.cursor;
      }
    }

    /// <summary>
    /// Enables or disables frame rate monitoring
    /// </summary>
    public bool MonitorFrameRate {
      get {
        return monitorFrameRate;
      }
      set {
        monitorFrameRate = value;
      }
    }

    /// <summary>
    /// Return the current frame rate.  Returns -1f if not currently
    /// monitoring frame rates or no frames drawn so far.
    /// </summary>
    public float CurrentFPS {
      // Computed by FramePainted from frames counted since StartFrameRateMonitoring; the
      // MonitorFrameRate flag itself does not start or stop that counting.
      get { 
        return currentFPS;
      }
    }

    /// <summary>
    /// Called when the client code is done with the PMControl.  This can be
    /// important when running out of the VS.Net debugger, since the background threads may
    /// otherwise still be running.
    /// </summary>
    public void Shutdown() {
      // The database connection is closed and the thumbnail thread stopped before the reference is
      // dropped; a second call does nothing. Members that use thumbnailManager afterwards, such as
      // AddGroup or Magnification, dereference the now null field.
      if (thumbnailManager != null) {
        thumbnailManager.CloseDBConnection();
        thumbnailManager.StopThumbThread();
        thumbnailManager = null;
      }
    }

#endregion

#region Properties

    public PMImageUtil ImageUtil {
      set {
        imageUtil = value;
      }
      get {
        return imageUtil;
      }
    }

    /// <summary>
    /// Unload any "hires" images that have been loaded.  This is just an
    /// optimization.  Typically images should be unloaded automatically
    /// at the proper times.
    /// </summary>
    public void UnloadHiresImages() {
      this.ThumbnailManager.UnloadHiresImages(); 
    }

    /// <summary>
    /// Focus moves from the old image to the new one by flipping their focused bits. A new non-null
    /// image is also marked selected; clearing focus with null leaves the old image's selection as
    /// it was. Assigning the current value does nothing.
    /// </summary>
    public PMImage FocusImage {
      set {
        if (focusImage != value) {
          if (focusImage != null) {
            focusImage.SetFocusedBit(false);
          }
          focusImage = value;
          if (focusImage != null) {
            focusImage.SetFocusedBit(true);
            focusImage.Selected = true;
          }
        }
      }
      get {
        return focusImage;
      }
    }


    /// <summary>
    /// Returns the Clone result, not the internal list, so callers who change the list they get do
    /// not touch selectedImages.
    /// </summary>
    public PMImageList SelectedImages {
      get {
        return selectedImages.Clone();
      }
    }

    /// <summary>
    /// Sets Selected on each image in each group; the image setter is what puts images into the
    /// selected set.
    /// </summary>
    public void SelectAllImages() {
      foreach (PMGroup group in LayoutLayer) {
        foreach (PMImage image in group) {
          image.Selected = true;
        }
      }
    }

    /// <summary>
    /// Clears each image's selected bit directly rather than through Selected, then empties the
    /// internal list in one step and drops the focus. The loop walks the cloned list from
    /// SelectedImages, not the list that Clear then empties.
    /// </summary>
    public void UnselectAllImages() {
      foreach(PMImage image in SelectedImages) {
        image.SetSelectedBit(false);
      }
      selectedImages.Clear();
      FocusImage = null;
    }

    /// <summary>
    /// Returns the currently selected preview size
    /// </summary>
    public int PreviewSize {
      get {
        return previewSize;
      }
      set {
        previewSize = value;
      }
    }

    /// <summary>
    /// The color of the group label
    /// </summary>
    public Color GroupLabelColor {
      // Reassigning each group's title to itself relies on the Title setter to redraw the labels
      // in the new color. An equal color skips the loop.
      set {
        if (!groupLabelColor.Equals(value)) {
          groupLabelColor = value;
          foreach(PMGroup group in LayoutLayer) {
            group.Title = group.Title;
          }
        }
      }
      get {
        return groupLabelColor;
      }
    }
    
    /// <summary>
    /// The color of the group label when selected
    /// </summary>
    public Color GroupLabelSelectedColor {
      // Same title refresh as GroupLabelColor, used for the label color of a selected group.
      set {
        if (!groupLabelSelectedColor.Equals(value)) {
          groupLabelSelectedColor = value;
          foreach(PMGroup group in LayoutLayer) {
            group.Title = group.Title;
          }
        }
      }
      get {
        return groupLabelSelectedColor;
      }
    }

    /// <summary>
    /// The border color of a selected image
    /// </summary>
    public Color ImageSelectionColor {
      // Changes the color of the existing Pen shared with the drawing code through
      // ImageSelectionPen, then repaints; the Pen object itself is not replaced.
      set {
        if (!imageSelectionPen.Color.Equals(value)) {
          imageSelectionPen.Color = value;
          Canvas.Invalidate();
        }
      }
      get {
        return imageSelectionPen.Color;
      }
    }

    /// <summary>
    /// The border color of a focused (moused over) image
    /// </summary>
    public Color ImageFocusColor {
      set {
        if (!imageFocusPen.Color.Equals(value)) {
          imageFocusPen.Color = value;
          Canvas.Invalidate();
        }
      }
      get {
        return imageFocusPen.Color;
      }
    }

    /// <summary>
    /// The border color of a highlighted image (in the context of querying)
    /// </summary>
    public Color ImageHiliteColor {
      set {
        if (!imageHilitePen.Color.Equals(value)) {
          imageHilitePen.Color = value;
          Canvas.Invalidate();
        }
      }
      get {
        return imageHilitePen.Color;
      }
    }

    /// <summary>
    /// Fill for an image whose low-res representation is not yet loaded
    /// </summary>
    public Brush ImageUnloadedBrush {
      // Brushes are compared by reference, so assigning a different brush with the same color
      // still triggers a repaint.
      set {
        if (imageUnloadedBrush != value) {
          imageUnloadedBrush = value;
          Canvas.Invalidate();
        }
      }
      get {
        return imageUnloadedBrush;
      }
    }

    /// <summary>
    /// Fill behind an image
    /// </summary>
    public Brush ImageBackgroundBrush {
      set {
        if (imageBackgroundBrush != value) {
          imageBackgroundBrush = value;
          Canvas.Invalidate();
        }
      }
      get {
        return imageBackgroundBrush;
      }
    }

    /// <summary>
    /// Pen for image border, when in TreeMap layout style
    /// </summary>
    public Pen ImageLinePen {
      // The constructor's pen has width 0, which GDI+ draws as a one-pixel line at any zoom; a pen
      // passed in here is used as given.
      set {
        if (imageLinePen != value) {
          imageLinePen = value;
          Canvas.Invalidate();
        }
      }
      get {
        return imageLinePen;
      }
    }

    /// <summary>
    /// Font used for caption text
    /// </summary>
    public Font ImageFont {
      set {
        if (imageFont != value) {
          imageFont = value;
          Canvas.Invalidate();
        }
      }
      get {
        return imageFont;
      }
    }

    /// <summary>
    /// Font used for label text
    /// </summary>
    public Font ImageLabelFont {
      set {
        if (imageLabelFont != value) {
          imageLabelFont = value;
          Canvas.Invalidate();
        }
      }
      get {
        return imageLabelFont;
      }
    }

    /// <summary>
    /// Brush color used for all text
    /// </summary>
    public Brush ImageTextBrush {
      set {
        if (imageTextBrush != value) {
          imageTextBrush = value;
          Canvas.Invalidate();
        }
      }
      get {
        return imageTextBrush;
      }
    }
    
    /// <summary>
    /// Gets or sets the millisecond length of time required to occur before a hover event is generated.
    /// </summary>
    public int ImageHoverTime {
      get { 
        return imageHoverTime; 
      }
      set {
        imageHoverTime = value; 
      }
    }

    /// <summary>
    /// The minimum image width for a title or caption to be displayed
    /// </summary>
    public int MinImageWidthForTitleOrCaption {
      // Each image node's layout is invalidated so the next paint rechecks the width against the
      // new threshold, then the camera repaints. An unchanged value does nothing.
      set {
        if (minImageWidthForTitleOrCaption != value) {
          minImageWidthForTitleOrCaption = value;
          foreach(PMGroup group in this) {
            foreach(PMImage image in group) {
              image.imageNode.InvalidateLayout();
            }
          }
          Canvas.Camera.InvalidatePaint();
        }
      }
      get {
        return minImageWidthForTitleOrCaption;
      }
    }

    /// <summary>
    /// The minimum image width for the label to be displayed
    /// </summary>
    public int MinImageWidthForLabel {
      set {
        if (minImageWidthForLabel != value) {
          minImageWidthForLabel = value;
          foreach(PMGroup group in this) {
            foreach(PMImage image in group) {
              image.imageNode.InvalidateLayout();
            }
          }
          Canvas.Camera.InvalidatePaint();
        }
      }
      get {
        return minImageWidthForLabel;
      }
    }

    /// <summary>
    /// Same hand-over as FocusImage: the old group is deselected, the new one is selected, and
    /// assigning the current group does nothing.
    /// </summary>
    public PMGroup SelectedGroup {
      set {
        if (selectedGroup != value) {
          if (selectedGroup != null) {
            selectedGroup.Selected = false;
          }
          selectedGroup = value;
          
          if (selectedGroup != null) {
            selectedGroup.Selected = true;
          }
        }
      }
      get {
        return selectedGroup;
      }
    }

    /// <summary>
    /// whether shawdows will be shown or not
    /// </summary>
    public DropShadowStyles DropShadowStyle {
      // Always invalidates each image node's layout and repaints, even when the style is
      // unchanged, so the new shadow style takes effect at the next paint.
      set {
        dropShadowStyle = value;
        foreach(PMGroup group in this) {
          foreach(PMImage image in group) {
            image.imageNode.InvalidateLayout();
          }
        }
        Canvas.Camera.InvalidatePaint();
      }
      get {
        return dropShadowStyle;
      }
    }

    /// <summary>
    /// whether image tips will be shown or not
    /// </summary>
    public bool ShowPreview {
      set {
        showPreview = value;
      }
      get {
        return showPreview;
      }
    }

    /// <summary>
    /// Gets or sets whether the bottom-left corner "tip" will be displayed.
    /// </summary>
    public bool ShowTip {
      // Invalidates the control itself rather than the canvas so the corner tip is redrawn or
      // removed.
      set {
        showTip = value;
        this.Invalidate();
      }
      get {
        return showTip;
      }
    }

    /// <summary>
    /// the input mode of the control
    /// </summary>
    public virtual InputModes InputMode {
      // Column layout accepts only Selection mode; any other value throws before anything changes.
      // Both handlers are reset, detached and nulled first, so at most one handler is attached
      // after any assignment. Selection uses the default cursor and Navigation uses NavCursor.
      set {
        if (LayoutStyle == LayoutStyles.Column &&
            value != InputModes.Selection) {
          throw new ApplicationException("Column layout only supports Selection mode");
        }
        if (navigationEventHandler != null) {
          navigationEventHandler.Reset();
          Canvas.Camera.RemoveInputEventListener(navigationEventHandler);
          navigationEventHandler = null;
        }
        if (selectionEventHandler != null) {
          selectionEventHandler.Reset();
          Canvas.Camera.RemoveInputEventListener(selectionEventHandler);
          selectionEventHandler = null;
        }
        inputMode = value;
        switch (value) {
          case InputModes.Selection :
            this.Cursor = Cursors.Default;
            selectionEventHandler = new SelectionEventHandler(this);
            Canvas.Camera.AddInputEventListener(selectionEventHandler);
            break;
          case InputModes.Navigation :
            this.Cursor = NavCursor;
            navigationEventHandler = new NavigationEventHandler(this);
            Canvas.Camera.AddInputEventListener(navigationEventHandler);
            break;
          default :
            break;
        }
      }
      get {
        return inputMode;
      }
    }

    /// <summary>
    /// Sets whether to show representative or thumnail images
    /// </summary>
    public bool RepresentativeImageMode {
      // Only TreeMap stores the new value; it then recenters the camera on the scrollable
      // control's bounds with no animation and tells the navigation handler. Column forces false,
      // and Row leaves the value unchanged. Groups already added keep their own setting; only
      // later AddGroup calls copy it.
      set {
        if (value != repImageMode) {
          if (LayoutStyle == LayoutStyles.TreeMap) {
            repImageMode = value;
            Canvas.Camera.AnimateViewToCenterBounds(scrollableControl.Bounds, true, 0);
            if (navigationEventHandler != null) {
              navigationEventHandler.UpdateRepImageMode();
            }
          } else if (LayoutStyle == LayoutStyles.Column) {
            repImageMode = false;
          }
        }
      }
      get {
        return repImageMode;
      }
    }

    /// <summary>
    /// Disables all event handler indicators
    /// </summary>
    public void HideEventHandlerIndicators() {
      // Hides whichever handler's on-screen indicator is showing; layout-changing setters call
      // this first so no indicator is left at a stale position.
      if (navigationEventHandler != null) {
        navigationEventHandler.Hide();
      }
      if (selectionEventHandler != null) {
        selectionEventHandler.Hide();
      }
    }
    
    /// <summary>
    /// Paired with EnableEventHandlers; only the handlers attached at the time are affected.
    /// </summary>
    internal void DisableEventHandlers() {
      if (navigationEventHandler != null) {
        navigationEventHandler.Disable();
      }
      if (selectionEventHandler != null) {
        selectionEventHandler.Disable();
      }
    }

    internal void EnableEventHandlers() {
      if (navigationEventHandler != null) {
        navigationEventHandler.Enable();
      }
      if (selectionEventHandler != null) {
        selectionEventHandler.Enable();
      }
    }

    /// <summary>
    /// The layout style of the control
    /// </summary>
    public LayoutStyles LayoutStyle {
      get {
        return layoutStyle;
      }
      // The layer is resized to the control and relaid out in the new style before scroll settings
      // change. Column switches input to Selection first, since InputMode would otherwise throw,
      // then enables animated vertical scrolling and turns representative images off for the
      // control and for every group. Leaving Column later does not restore Navigation mode. Each
      // change ends at the identity view with the control focused.
      set {
        layoutStyle = value;
        LayoutLayer.Bounds = new RectangleF(0, 0, Bounds.Width, Bounds.Height);
        LayoutLayer.DoLayoutChildren();
        switch (layoutStyle) {
          case LayoutStyles.TreeMap:
            scrollableControl.Scrollable = false;
            break;
          case LayoutStyles.Column:
            InputMode = InputModes.Selection;
            scrollableControl.Scrollable = true;
            scrollableControl.AnimateScrolls = true;
            scrollableControl.AnimateScrollDuration = Constants.SCROLL_ANIMATION_TIME;
            UpdateScrollbars();
            RepresentativeImageMode = false;
            foreach(PMGroup group in this) {
              group.ShowRepImages = false;
            }
            break;
          default:
            break;
        }
        Canvas.Camera.ViewMatrix = new PMatrix();
        Invalidate();
        Focus();
      }
    }

    public ScrollBar VScrollBar {
      get {
        return scrollableControl.VScrollBar;
      }
    }

    /// <summary>
    /// aspect ratio that image widths and heights must fit into
    /// </summary>
    public float ImageAspectRatio {
      // Stored and returned only; changing it here does not trigger a relayout.
      get {
        return iar;
      }
      set {
        iar = value;
      }
    }

    public int SpaceBetweenGroups {
      get {
        return spaceBetweenGroups;
      }
      // The layer is relaid out first to place the groups, then each group lays out its own images
      // with the new spacing.
      set {
        HideEventHandlerIndicators();
        spaceBetweenGroups = value;
        LayoutLayer.DoLayoutChildren();

        foreach(PMGroup group in LayoutLayer) {
          group.DoLayoutChildren();
        }
      }
    }

    public float SpaceBetweenImages {
      get {
        return spaceBetweenImages;
      }
      // Same two-level relayout as SpaceBetweenGroups; the value is used as a fraction of image
      // height, as UpdateScrollbars shows.
      set {
        HideEventHandlerIndicators();
        spaceBetweenImages = value;
        LayoutLayer.DoLayoutChildren();
        foreach(PMGroup group in LayoutLayer) {
          group.DoLayoutChildren();
        }
      }
    }

    public virtual void OnMagnificationChanged(EventArgs e) {
      if (MagnificationChanged != null) {
        MagnificationChanged(this, e);
      }
    }

    public float Magnification {
      get {
        return magnification;
      }
      // TreeMap keeps the center of the current view and sizes the new view as the canvas size
      // divided by the magnification. For example, an 800 by 600 canvas at magnification 2 with
      // the old view centered at 400, 300 gives view bounds 200, 150, 400, 300. Titles and labels
      // are then relaid out for the new scale. Column clamps, then keeps the image that was at the
      // top-left in the same vertical place across the relayout. Both styles then recompute
      // thumbnail levels and raise MagnificationChanged.
      set {
        HideEventHandlerIndicators();
        magnification = value;
        switch (layoutStyle) {
          case LayoutStyles.TreeMap:
            if (magnification < Constants.MIN_TREEMAP_MAGNIFICATION) {
              magnification = Constants.MIN_TREEMAP_MAGNIFICATION;
            }
            RectangleF canvasBounds = Canvas.Bounds;
            float viewWidth = canvasBounds.Width;
            float viewHeight = canvasBounds.Height;
            RectangleF oldViewBounds = Canvas.Camera.ViewBounds;
            float cx = oldViewBounds.X + (oldViewBounds.Width * 0.5f);
            float cy = oldViewBounds.Y + (oldViewBounds.Height * 0.5f);
            float x = cx - (viewWidth / (2.0f * magnification));
            float y = cy - (viewHeight / (2.0f * magnification));
            float w = viewWidth / magnification;
            float h = viewHeight / magnification;
            RectangleF newViewBounds = new RectangleF(x, y, w, h);
            Canvas.Camera.AnimateViewToCenterBounds(newViewBounds, true, 0);

            foreach (PMGroup group in LayoutLayer) {
              group.LayoutTitle();
              group.LayoutTitleBar();
              foreach (PMImage image in group) {
                image.LayoutLabels();
              }
            }
            break;
          case LayoutStyles.Column:
            if (magnification < Constants.MIN_COLUMN_MAGNIFICATION) {
              magnification = Constants.MIN_COLUMN_MAGNIFICATION;
            }
            PMImage topLeftImage = GetTopLeftVisibleImage();
            LayoutLayer.DoLayoutChildren();
            if (topLeftImage != null) {
              RectangleF imageBounds = topLeftImage.GlobalFullBounds;
              // The difference between the view top and the image's new top is used to shift the
              // view vertically so the reading position survives the relayout.
              float dy = Canvas.Camera.ViewBounds.Y - imageBounds.Y;
              Canvas.Camera.TranslateViewBy(0, dy);
            }
            UpdateScrollbars();
            break;
          default:
            break;
        }
        thumbnailManager.UpdateThumbLevels();
        OnMagnificationChanged(new EventArgs());
      }
    }

    /// <summary>
    /// Gets or sets the style of decoration to draw around the repImage.
    /// </summary>
    public DecoratorStyles DecoratorStyle {
      set {
        if (decoratorStyle != value) {
          decoratorStyle = value;
          Canvas.Invalidate();
          HideEventHandlerIndicators();
          foreach( PMGroup group in this ) {
            foreach( PMImage image in group ) {
              image.imageNode.InvalidateLayout();
            }
          }
        }
      }
      get {
        return decoratorStyle;
      }
    }

    public NavIndicatorStyles NavIndicatorStyle {
      set {
        if (navIndicatorStyle != value) {
          navIndicatorStyle = value;
          if (navigationEventHandler != null) {
            navigationEventHandler.UpdateRenderStyle();
          }
          Canvas.Invalidate();
        }
      }
      get {
        return navIndicatorStyle;
      }
    }

#endregion

#region Public methods

    /// <summary>
    /// A zero-sized control returns at once, since laying out into an empty area would lose the
    /// current view. When each edge of the group union is within 100 units of the view, the user is
    /// treated as being at the home view, so the layout is redone and the view reset to identity.
    /// Otherwise the top-left visible image keeps its offset from the view corner across the
    /// relayout.
    /// </summary>
    public void ResizeContents() {
      if (Bounds.Width == 0 || Bounds.Height == 0) {
        return;
      }
      HideEventHandlerIndicators();
      scrollableControl.Bounds = ClientRectangle;
      layoutLayer.Bounds = new Rectangle(0, 0, Bounds.Width, Bounds.Height);
      RectangleF allGroups = UnionOfGroupBounds;
      RectangleF viewBounds = Canvas.Camera.ViewBounds;
      float dx = Math.Abs(allGroups.X - viewBounds.X);
      float dw = Math.Abs(allGroups.Width - viewBounds.Width);
      float dy = Math.Abs(allGroups.Y - viewBounds.Y);
      float dh = Math.Abs(allGroups.Height - viewBounds.Height);

      if (dx < 100 && dy < 100 && dw < 100 && dh < 100) {
        LayoutLayer.DoLayoutChildren();
        Canvas.Camera.ViewMatrix = new PMatrix();
      } else {
        float left = 0;
        float top = 0;
        PMImage topLeft = GetTopLeftVisibleImage();
        if (topLeft != null) {
          RectangleF b = topLeft.ImageBounds;
          left = b.X - Canvas.Camera.ViewBounds.X;
          top = b.Y - Canvas.Camera.ViewBounds.Y;
        }
        LayoutLayer.DoLayoutChildren();
        if (topLeft != null) {
          RectangleF b = topLeft.ImageBounds;
          // For example, an image at 500, 300 seen from a view at 400, 250 gives left 100 and top
          // 50; if the relayout moves it to 450, 280, the offsets are 400 - 450 + 100 = 50 and 250
          // - 280 + 50 = 20.
          float offsetX = Canvas.Camera.ViewBounds.X - b.X + left;
          float offsetY = Canvas.Camera.ViewBounds.Y - b.Y + top;
          Canvas.Camera.TranslateViewBy(offsetX, offsetY);
          if (layoutStyle == LayoutStyles.Column) {
            // Column scrolls only vertically, so any horizontal part of that translation is
            // dropped.
            Canvas.Camera.ViewMatrixReference.OffsetX = 0;
          }
        }
      }
      switch (layoutStyle) {
        case LayoutStyles.Column :
          scrollableControl.UpdateScrollbars();
          break;
        case LayoutStyles.TreeMap :
          break;
      }
      thumbnailManager.UpdateThumbLevels();
    }

    /// <summary>
    /// Built from the common application data folder and two directory name constants, joined with
    /// backslashes; CleanOldThumbDir deletes this directory.
    /// </summary>
    internal static String ThumbsDir {
      get {
        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\" + Constants.APPLICATION_DATA_DIRNAME + "\\" + Constants.THUMB_DIRNAME;
      }
    }

    public static String AppDataDir {
      get {
        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\" + Constants.APPLICATION_DATA_DIRNAME;
      }
    }

    /// <summary>
    /// Gets or sets a comparer used for sorting
    /// </summary>
    public IComparer Comparer {
      get {
        return comparer;
      }
      set {
        comparer = value;
      }
    }

    /// <summary>
    /// Sorts images within groups according to the comparer
    /// </summary>
    public void Sort() {
      // The stored comparer is passed through as is, even when null, and the layout is redone so
      // the new order is visible.
      LayoutLayer.Sort(comparer);
      LayoutLayer.DoLayoutChildren();
    }

#endregion

    /// <summary>
    /// The vertical small step is one image row: image height plus spacing above and below. For
    /// example, a height of 100 and spacing of 0.1 give 100 + 2 * 0.1 * 100 = 120 pixels. The first
    /// image of the first group sets the size for all rows.
    /// </summary>
    protected void UpdateScrollbars() {
      scrollableControl.UpdateScrollbars();
      scrollableControl.AutoLargeChange = true;
      if (LayoutLayer[0] != null) {
        PMImage image = LayoutLayer[0][0];
        float stepSize = image.Height + 2 * SpaceBetweenImages * image.Height;
        scrollableControl.VSmallChangePixels = (int)stepSize;
      }
    }

    /// <summary>
    /// Scrolling brings new images into view, so thumbnail levels are recomputed on each scroll
    /// event.
    /// </summary>
    protected void VScrollBar_Scroll(object sender, ScrollEventArgs e) {
      thumbnailManager.UpdateThumbLevels();
    }

    internal PCanvas Canvas {
      get {
        return scrollableControl.Canvas;
      }
      // Requires scrollableControl to exist already; InitializeCanvas creates it just before the
      // first assignment.
      set {
        scrollableControl.Canvas = value;
      }
    }

    internal bool Navigating {
      set {
        navigating = value;
      }
      get {
        return navigating;
      }
    }

    internal bool Interacting {
      get {
        return Canvas.Interacting;
      }
    }

    /// <summary>
    /// Does nothing while monitoring is off at -1. The first frame after starting only counts;
    /// later frames set the rate from the frame count and elapsed milliseconds, so 30 frames over
    /// 1500 ms give 1000 * 30 / 1500 = 20 frames per second. The division is in floating point, so
    /// zero elapsed time gives infinity, not an exception.
    /// </summary>
    internal void FramePainted() {
      if (numFrames != -1) {
        if (numFrames > 0) {
          currentFPS = ((1000f * numFrames) / (PUtil.CurrentTimeMillis - startFPSTime));
        }
        numFrames++;
      }
    }

    internal void StartFrameRateMonitoring() {
      numFrames = 0;
      startFPSTime = PUtil.CurrentTimeMillis;
    }

    internal void EndFrameRateMonitoring() {
      currentFPS = -1f;
      numFrames = -1;
    }

    /// <summary>
    /// Arrow keys, shifted arrows and Ctrl+A would otherwise be taken by the form for navigation,
    /// so they are sent to the active Piccolo handler as synthetic KeyDown events. The navigation
    /// handler wins if both exist. The base call still runs for each key, so normal command
    /// processing goes on afterwards.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
      PBasicInputEventHandler currentHandler = null;
      
      if (navigationEventHandler != null) {
        currentHandler = navigationEventHandler;
      } else if (selectionEventHandler != null) {
        currentHandler = selectionEventHandler;
      }

      if (currentHandler != null) {
        PInputEventArgs e = new PInputEventArgs(Canvas.Root.DefaultInputManager, new KeyEventArgs(keyData), PInputType.KeyDown);
        switch (keyData) {
          case Keys.Left :
          case Keys.Right :
          case Keys.Up :
          case Keys.Down :
          case Keys.Left|Keys.Shift :
          case Keys.Right|Keys.Shift :
          case Keys.Up|Keys.Shift :
          case Keys.Down|Keys.Shift :
          case Keys.A|Keys.Control :
            currentHandler.OnKeyDown(null, e);
            break;
          default:
            break;
        }
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// The canvas's default layer is removed from both the root and the camera and replaced by the
    /// layout layer, then the decorator layer, so decorators come later in the camera's layer list.
    /// Piccolo's default pan and zoom handlers are removed so the camera moves only through this
    /// control's own handlers.
    /// </summary>
    protected void InitializeCanvas() {
      scrollableControl = new PMScrollableControl();
      Canvas = new PCanvas();
      Controls.Add(scrollableControl);
      scrollableControl.Scrollable = false;
      scrollableControl.HsbPolicy = ScrollBarPolicy.Never;

      Canvas.Root.RemoveChild(Canvas.Layer);
      Canvas.Camera.RemoveLayer(Canvas.Layer);
      
      layoutLayer = new LayoutLayer(this);
      Canvas.Root.AddChild(layoutLayer.LayerNode);
      Canvas.Camera.AddLayer(layoutLayer.LayerNode);
      
      decoratorLayer = new PLayer();
      Canvas.Root.AddChild(decoratorLayer);
      Canvas.Camera.AddLayer(decoratorLayer);
      
      Canvas.PanEventHandler = null;
      Canvas.ZoomEventHandler = null;

      Canvas.AllowDrop = true;
      Canvas.DragEnter += new DragEventHandler(Canvas_DragEnter);
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    internal Bitmap FavoriteIcon { 
      get { 
        return favoriteIcon;
      }
    }

    /// <summary>
    /// Returns the top-left visible image
    /// </summary>
    /// <returns></returns>
    internal PMImage GetTopLeftVisibleImage() {
      // Picks, among images whose bounds meet the view, the one with the smallest Y, with a
      // one-unit tolerance so rounding does not reorder a row. Within a row it needs an exactly
      // equal Y and an X more than one unit further left. Returns null when no image is visible.
      PMImage topLeftImage = null;
      RectangleF topLeft = RectangleF.Empty;
      RectangleF viewBounds = Canvas.Camera.ViewBounds;
      bool first = true;
      foreach(PMGroup group in LayoutLayer) {
        foreach(PMImage image in group) {
          RectangleF b = image.GlobalFullBounds;
          if (b.IntersectsWith(viewBounds)) {
            if (first) {
              topLeft = b;
              topLeftImage = image;
              first = false;
            } else if (b.Y < topLeft.Y - 1) {
              topLeft = b;
              topLeftImage = image;
            } else if (b.Y == topLeft.Y && b.X < topLeft.X - 1) {
              topLeft = b;
              topLeftImage = image;
            }
          }
        }
      }
      return topLeftImage;
    }

    internal Hashtable PathTable {
      get {
        return pathTable;
      }
    }

    /// <summary>
    /// A lookup that misses returns null, not an empty list. A single image stored under a path is
    /// wrapped in a new list, so callers always get a list back. A null path throws, because a
    /// Hashtable rejects null keys.
    /// </summary>
    internal PMImageList GetPMImages(String path) {
      PMImageList images = null;
      object o = pathTable[path];
      if (o != null) {
        if (o is PMImageList) {
          images = o as PMImageList;
        } else if (o is PMImage) {
          images = new PMImageList();
          images.Add(o as PMImage);
        }
      }
      return images;
    }

    internal ThumbnailManager ThumbnailManager {
      get {
        return thumbnailManager;
      }
    }

    internal LayoutLayer LayoutLayer {
      get {
        return layoutLayer;
      }
    }

    /// <summary>
    /// Forces an event if on an image for long enough.  Used
    /// only by the bubble indicator.
    /// </summary>
    internal void OnImageHover(ImageEventArgs e) {
      if (ImageHover != null) {
        ImageHover(this, e);
      }
    }

    internal virtual void OnSelectedImageChanged(EventArgs e) {
      if (SelectedImageChanged != null) {
        SelectedImageChanged(this, e);
      }
    }

    internal virtual void OnFocusImageChanged(EventArgs e) {
      if (FocusImageChanged != null) {
        FocusImageChanged(this, e);
      }
    }

    internal void OnHiresImageChanged(ImageEventArgs e) {
      if (HiresImageChanged != null) {
        HiresImageChanged(this, e);
      }
    }

    internal void OnPhotoMesaPaint(System.Windows.Forms.PaintEventArgs e) {
      if (PhotoMesaPaint != null) {
        PhotoMesaPaint(this, e);
      }
    }

    /// <summary>
    /// Does not call the base method and raises this control's own KeyDown event, which hides the
    /// inherited one; canvas key presses reach it through Canvas_KeyDown.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e) {
      if (KeyDown != null) {
        KeyDown(this, e);
      }
    }

    protected void PMControl_CanvasPaint(object sender, PaintEventArgs e) {
      OnPhotoMesaPaint(e);
    }

    private void Canvas_DragEnter(object sender, DragEventArgs e) {
      // Every drag entering the canvas is offered move, copy and scroll, whatever data it carries.
      e.Effect = DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Scroll;
    }

    private void Canvas_KeyDown(object sender, KeyEventArgs e) {
      OnKeyDown(e);
    }

    private void Canvas_MouseEnter(object sender, EventArgs e) {
      OnMouseEnter(e);
    }

    private void Canvas_MouseLeave(object sender, EventArgs e) {
      OnMouseLeave(e);
    }

    /// <summary>
    /// Takes keyboard focus on entry so key presses over the canvas reach ProcessCmdKey and the
    /// active handler without a click first.
    /// </summary>
    protected override void OnMouseEnter(EventArgs e) {
      Focus();
      if (MouseEnter != null) {
        MouseEnter(this, e);
      }
    }

    protected override void OnMouseLeave(EventArgs e) {
      if (MouseLeave != null) {
        MouseLeave(this, e);
      }
    }

#region Prop internal functions

    /// <summary>
    /// Returns the same Clone result as SelectedImages, not the internal list itself.
    /// </summary>
    internal PMImageList SelectedImagesReference {
      get { 
        return selectedImages.Clone(); 
      }
    }

    /// <summary>
    /// The internal list is changed only through this method and RemoveSelectedImage; neither
    /// raises SelectedImageChanged.
    /// </summary>
    internal void AddSelectedImage(PMImage image) {
      selectedImages.Add(image);
    }

    internal void RemoveSelectedImage(PMImage image) {
      selectedImages.Remove(image);
    }

    /// <summary>
    /// Returns the image border selection brush pen
    /// </summary>
    internal Pen ImageSelectionPen {
      get { 
        return imageSelectionPen; 
      }
    }

    /// <summary>
    /// Returns the image border focus brush pen
    /// </summary>
    internal Pen ImageFocusPen {
      get { 
        return imageFocusPen; 
      }
    }
    
    /**
     * Returns the image border highlight brush pen
     */
    internal Pen ImageHilitePen {
      get { 
        return imageHilitePen; 
      }
    }
    
    internal bool UpdateDelayed {
      get {
        return delayUpdate;
      }
    }

#endregion
    
    /// <summary>
    /// Returns the union of all group bounds
    /// </summary>
    internal RectangleF UnionOfGroupBounds {
      // Groups with empty bounds are skipped once a union has started; with no groups the result
      // is RectangleF.Empty. ResizeContents compares this union with the view to decide whether
      // the user is at home.
      get {
        RectangleF unionBounds = RectangleF.Empty;
        foreach(PMGroup group in LayoutLayer) {
          RectangleF bounds = group.Bounds;
          if (unionBounds != RectangleF.Empty) {
            if (bounds != RectangleF.Empty) {
              unionBounds = RectangleF.Union(unionBounds, bounds);
            }
          } else {
            unionBounds = bounds;
          }
        }
        return unionBounds;
      }
    }

    /// <summary>
    /// Returns the decorator layer
    /// </summary>
    internal PLayer DecoratorLayer {
      get {
        return decoratorLayer;
      }
    }

#region PMScrollableControl class

    /// <summary>
    /// Exists to expose the base class's protected vertical scrollbar, which PMControl's VScrollBar
    /// property and the scroll hookup use.
    /// </summary>
    protected class PMScrollableControl : PScrollableControl {

      public PMScrollableControl() : base() { }

      internal ScrollBar VScrollBar {
        get {
          return vScrollBar;
        }
      }

    }

#endregion
    
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
    }
  }
}
