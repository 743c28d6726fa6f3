/*
 * Turns Piccolo mouse, wheel and key input on the photo canvas into selection, focus, scrolling,
 * zooming and drag actions for a PMControl. A press records the image under the pointer and
 * applies plain, Ctrl or Shift selection. Later drag events either grow a marquee over empty
 * space, toggling images against the selection saved at its start, or start a file drop of the
 * selected images' paths. The release raises the control's selection and focus events and clears
 * the per-press state. Wheel and arrow keys move the camera through one tracked animation whose
 * target bounds are kept, so repeated input adds up; zooming and the navigation indicator go to a
 * NavigationEventHandler, and a Windows Forms timer reports hovering over an image.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Fenrofen.PhotoMesaControl;
using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Activities;
using UMD.HCIL.Piccolo.Event;
using UMD.HCIL.Piccolo.Nodes;
using UMD.HCIL.Piccolo.Util;

namespace Fenrofen.PhotoMesaControl
{
    /// <summary>
    /// Builds on Piccolo's drag sequence handler: the base class records the press point
    /// (MousePressedCanvasPoint) and runs the drag activity whose steps drive autopanning below.
    /// The press, drag and release overrides here call the base method before adding their own
    /// behaviour.
    /// </summary>
    internal class SelectionEventHandler : PDragSequenceEventHandler
    {
        /////////
        // Protected instance variables
        /////////
        protected PMControl     pmControl;

        // Marquee selection
        protected Marquee marquee;
        /// <summary>
        /// Pointer position at the drag event that created the marquee; every later drag event
        /// spans the marquee between this corner and the current pointer.
        /// </summary>
        protected PointF        marqueeStart;
        /// <summary>
        /// Set by each release so that the next mouse move is dropped whole, without updating the
        /// navigation indicator or the hover state.
        /// </summary>
        protected bool          justPressedMouse = false;


        // Select and Pan
        protected PMImage       pressImage;
        /// <summary>
        /// Becomes true once the pointer has moved MIN_DRAG_START_DISTANCE from the press point;
        /// until then drag events change nothing.
        /// </summary>
        protected bool          dragging;
        /// <summary>
        /// Keeps a single press from starting a second file drop after DoDragDrop has returned.
        /// </summary>
        protected bool          dragAndDropping;
        /// <summary>
        /// Gathered over one press, drag and release and reported once by OnMouseUp through
        /// OnSelectedImageChanged.
        /// </summary>
        protected bool          selectionChanged;
        /// <summary>
        /// Used as a set: key and value are the same PMImage, so a non-null lookup means
        /// membership. Holds the selection at marquee start when Ctrl was down, otherwise stays
        /// empty.
        /// </summary>
        protected Hashtable     origSelection;
        /// <summary>
        /// Set of images inside the marquee at the previous drag event, compared with the current
        /// set to find images that entered or left.
        /// </summary>
        protected Hashtable     prevMarqueeTable;

        // Animation
        protected PMImage currentFocusImage;
        /// <summary>
        /// Image last under the pointer; the hover timer runs only while this is non-null and
        /// restarts whenever it changes.
        /// </summary>
        protected PMImage currentHoverImage;
        protected int hoverImageEnterTime;
        /// <summary>
        /// Windows Forms timer firing on the UI thread after ImageHoverTime; its tick handler stops
        /// it, so each start yields at most one hover report.
        /// </summary>
        protected Timer hoverTimer;
        /// <summary>
        /// Camera animation started by wheel or key scrolling or by EnsureVisible, or null when
        /// none is tracked; a new scroll terminates the old one first.
        /// </summary>
        protected PTransformActivity animationActivity;
        /// <summary>
        /// Target view bounds of animationActivity. Scrolling while it runs starts from this target
        /// instead of the half-moved camera view, so two quick wheel steps move two full rows.
        /// </summary>
        protected RectangleF animationViewBounds;

        // Navigation
        protected NavigationEventHandler    navigationEventHandler;

        // Autopan
        protected bool autopan          = Constants.SELECTION_AUTO_PAN;
        /// <summary>
        /// Autopan speed limits, read as per-second values; ValidatePanningDelta turns them into
        /// distances per drag step.
        /// </summary>
        protected float minAutopanSpeed = Constants.SELECTION_AUTO_PAN_MIN_SPEED;
        protected float maxAutopanSpeed = Constants.SELECTION_AUTO_PAN_MAX_SPEED;

        /// <summary>
        /// While true, every mouse and key override returns at once.
        /// </summary>
        protected bool disabled = false;

        /////////
        // Constructor
        /////////

        /// <summary>
        /// Constructor for the PEventHandler.
        /// </summary>
        public SelectionEventHandler(PMControl pmControl)
        {
            this.pmControl = pmControl;
            // The navigation handler works on the same control and is reset before first use.
            this.navigationEventHandler = new NavigationEventHandler(pmControl);
            this.navigationEventHandler.Reset();

            this.marquee            = null;
            this.origSelection      = null;
            this.prevMarqueeTable   = null;
            this.animationActivity  = null;

            this.currentHoverImage = null;
            this.hoverImageEnterTime = 0;
            this.hoverTimer = new Timer();
            this.hoverTimer.Interval = pmControl.ImageHoverTime;
            // Setting Enabled and then calling Stop leaves the timer created but stopped;
            // OnMouseMove starts it when the pointer reaches an image.
            this.hoverTimer.Enabled = true;
            this.hoverTimer.Stop();
            this.hoverTimer.Tick += new EventHandler(this.hoverTimer_Tick);
        }


        /////////
        // Public methods
        /////////

        public void Reset()
        {
            // Only the navigation state is reset; selection, marquee and drag fields are
            // untouched.
            this.navigationEventHandler.Reset();
        }

        public void Hide()
        {
        }

        internal void Disable()
        {
            Hide();
            this.disabled = true;
        }

        internal void Enable()
        {
            this.disabled = false;
        }

        /////////
        // Event overrides
        /////////

        public override void OnMouseWheel(object sender, PInputEventArgs e)
        {
            if (this.disabled)
            {
                return;
            }

            // Nothing is scrolled or zoomed when LayoutLayer[0] is null; in column layout its
            // first image supplies the row height below.
            if (this.pmControl.LayoutLayer[0] == null)
            {
                return;
            }

            if (this.pmControl.LayoutStyle == PMControl.LayoutStyles.Column)
            {
                // Column layout scrolls by one image row: the height of the first image plus the
                // spacing above and below it. E.g. a 100-unit image with 5-unit spacing moves the
                // view by 110.
                PMImage image = this.pmControl.LayoutLayer[0][0];
                float imageHeight = image.Height + 2 * this.pmControl.SpaceBetweenImages;
                RectangleF camBounds;
                // While an earlier scroll animation runs, start from its target so steps add up,
                // rather than from the camera's current mid-animation view.
                if (this.animationActivity == null)
                {
                    camBounds = this.pmControl.Canvas.Camera.ViewBounds;
                }
                else
                {
                    camBounds = this.animationViewBounds;
                }
            
                // A positive WheelDelta (wheel rolled away from the user) moves the view up by one
                // row, a negative one down; only the sign counts, so a delta of 30 moves as far as
                // 120.
                camBounds.Y -= Math.Sign(e.WheelDelta) * imageHeight;
                RectangleF unionBounds = this.pmControl.LayoutLayer.GlobalFullBounds;
                // Clamp to the layout layer's full bounds, top edge checked first and otherwise
                // the bottom edge, so the view does not scroll past the first or last row.
                if (camBounds.Y < unionBounds.Y)
                {
                    camBounds.Y = unionBounds.Y;
                }
                else if (camBounds.Y + camBounds.Height > unionBounds.Y + unionBounds.Height)
                {
                    camBounds.Y = unionBounds.Y + unionBounds.Height - camBounds.Height;
                }
                
                // The previous animation is terminated before the next starts, so only one drives
                // the camera.
                if (this.animationActivity != null)
                {
                    this.animationActivity.Terminate();
                }
                
                this.animationViewBounds = camBounds;
                // AnimateViewToCenterBounds may return null, which is checked; when an activity is
                // returned, AfterAnimation updates thumbnail levels and clears the tracked field
                // once it finishes.
                this.animationActivity = this.pmControl.Canvas.Camera.AnimateViewToCenterBounds(camBounds, false, Constants.ANIMATION_TIME);
                if (this.animationActivity != null)
                {
                    this.animationActivity.ActivityFinished = new ActivityFinishedDelegate(this.AfterAnimation);
                }
            }
            else
            {
                // Any other layout zooms instead: a positive delta zooms in, a negative or zero
                // delta zooms out, toward the image under the pointer or with a null target when
                // there is none.
                if (e.WheelDelta > 0)
                {
                    this.navigationEventHandler.ZoomInOut(NavigationEventHandler.NavDir.In, this.GetPMImageFromNode(e.PickedNode));
                }
                else
                {
                    this.navigationEventHandler.ZoomInOut(NavigationEventHandler.NavDir.Out, this.GetPMImageFromNode(e.PickedNode));
                }
            }
        }

        /// <summary>
        /// Maps a picked Piccolo node to the PMImage that owns it. Only PMImage.PMImageNode
        /// instances map to an image; any other node, and a null node since "is" is false for null,
        /// gives null, which callers read as not over an image.
        /// </summary>
        protected PMImage GetPMImageFromNode(PNode node)
        {
            PMImage pmImage = null;
            if (node is PMImage.PMImageNode)
            {
                pmImage = (node as PMImage.PMImageNode).PMImage;
            }
            return pmImage;
        }

        /// <summary>
        /// Handle the mouse move event
        /// </summary>
        public override void OnMouseMove(object sender, PInputEventArgs e)
        {
            if (this.disabled)
            {
                return;
            }

            // The first move after a release is dropped and the flag cleared, so indicator and
            // hover updates resume from the second move.
            if (this.justPressedMouse)
            {
                this.justPressedMouse = false;
                return;
            }

            base.OnMouseMove(sender, e);

            // Change navigation indicator.
            this.navigationEventHandler.UpdateNavIndicator(e.PickedNode, e.Position);

            // Show preview balloon if over a thumbnail
            PMImage pmImage = this.GetPMImageFromNode(e.PickedNode);
            // The timer restarts only when the picked image changes: moving within one image keeps
            // the running countdown, and moving onto empty space stops it with no hover report.
            if (pmImage != this.currentHoverImage)
            {
                this.currentHoverImage = pmImage;
                this.hoverTimer.Stop();
                if (this.currentHoverImage != null)
                {
                    this.hoverTimer.Start();
                }
            }
        }

        public override void OnMouseDown(object sender, PInputEventArgs e)
        {
            if (this.disabled)
            {
                return;
            }

            // Pick a node and remember it
            base.OnMouseDown(sender, e);
            
            // Make sure control has input focus
            this.pmControl.Focus();
            // Piccolo sends key events along the keyboard-focus path, so setting it to this press
            // path lets OnKeyDown receive the arrow and zoom keys.
            e.InputManager.KeyboardFocus = e.Path;

            this.dragging           = false;
            this.dragAndDropping    = false;
            this.selectionChanged   = false;
            // The focus image is captured at press time so OnMouseUp can tell whether the press,
            // the drag or the marquee changed it.
            this.currentFocusImage  = this.pmControl.FocusImage;
            this.pressImage         = GetPMImageFromNode(e.PickedNode);

            bool defaultBehavior = true;
            
            // Initialize navigation.
            this.navigationEventHandler.Reset();

            // Handle image selection when mouse button pressed.
            if (e.Button == MouseButtons.Left)
            {
                // Modifiers are compared for equality, so Ctrl+Shift matches neither branch and
                // falls back to plain click selection. Ctrl-click toggles only the pressed image
                // and keeps the rest of the selection; an image toggled on also takes the focus.
                if (e.Modifiers == (Keys.Control))
                {
                    defaultBehavior = false;
                    if (this.pressImage != null)
                    {
                        this.pressImage.Selected = !this.pressImage.Selected;
                        if (this.pressImage.Selected)
                        {
                            this.pressImage.Focused = true;
                        }
                        this.selectionChanged = true;
                    }
                }
                else if (e.Modifiers == (Keys.Shift))
                {
                    // Shift-click extends from the current focus image to the pressed image. If
                    // either is missing, defaultBehavior stays false and the click changes
                    // nothing.
                    defaultBehavior = false;
                    PMImage imageA = this.pmControl.FocusImage;
                    PMImage imageB = this.pressImage;

                    if ((imageA != null) && (imageB != null))
                    {
                        PMGroup groupA = imageA.ParentGroup;
                        PMGroup groupB = imageB.ParentGroup;

                        // Range selection works only within one group; ends in different groups
                        // get plain click behaviour instead.
                        if (groupA == groupB)
                        {
                            PMGroup parentGroup = groupA;
                            int gridWidth = parentGroup.GridSize.Width;
                            int gridHeight = parentGroup.GridSize.Height;
                            int aX = imageA.GridPosition.X;
                            int aY = imageA.GridPosition.Y;
                            int bX = imageB.GridPosition.X;
                            int bY = imageB.GridPosition.Y;

                            int startY;
                            int startX;
                            int endY;
                            int endX;
                            // Order the two ends in row-major reading order, so start is the one
                            // nearer the top-left. E.g. A at x=3,y=2 and B at x=1,y=0 gives start
                            // (1,0) and end (3,2).
                            if ((aY < bY) || ((aY == bY) && (aX <= bX)))
                            {
                                startY = aY;
                                startX = aX;
                                endY = bY;
                                endX = bX;
                            }
                            else
                            {
                                startY = bY;
                                startX = bX;
                                endY = aY;
                                endX = aX;
                            }

                            // Collects the images strictly between the two ends;
                            // GetImageAtPosition takes the row first, then the column, and empty
                            // cells give null and are skipped. E.g. in a 4-wide grid from
                            // (x=1,y=0) to (x=2,y=2): row 0 columns 2 and 3, all of row 1, row 2
                            // columns 0 and 1, eight cells.
                            ArrayList intermediateImages = new ArrayList();
                            if (startY == endY)
                            {
                                // Single row selection
                                for (int curX = startX + 1; curX < endX; curX++)
                                {
                                    PMImage curImage = parentGroup.GetImageAtPosition(startY, curX);
                                    if (curImage != null)
                                    {
                                        intermediateImages.Add(curImage);
                                    }
                                }
                            }
                            else
                            {
                                // First row
                                for (int curX = startX + 1; curX < gridWidth; curX++)
                                {
                                    PMImage curImage = parentGroup.GetImageAtPosition(startY, curX);
                                    if (curImage != null)
                                    {
                                        intermediateImages.Add(curImage);
                                    }
                                }

                                // Middle rows
                                for (int curY = startY + 1; curY < endY; curY++)
                                {
                                    for (int curX = 0; curX < gridWidth; curX++)
                                    {
                                        PMImage curImage = parentGroup.GetImageAtPosition(curY, curX);
                                        if (curImage != null)
                                        {
                                            intermediateImages.Add(curImage);
                                        }
                                    }
                                }

                                // Last row
                                for (int curX = 0; curX < endX; curX++)
                                {
                                    PMImage curImage = parentGroup.GetImageAtPosition(endY, curX);
                                    if (curImage != null)
                                    {
                                        intermediateImages.Add(curImage);
                                    }
                                }
                            }

                            // Ends: if the pressed image is already selected the anchor is
                            // deselected, otherwise the pressed image is selected. Each image
                            // between is then flipped rather than set, so one already selected
                            // there becomes unselected.
                            if (imageB.Selected)
                            {
                                imageA.Selected = false;
                            }
                            else
                            {
                                imageB.Selected = true;
                            }
                            foreach (PMImage curImage in intermediateImages)
                            {
                                curImage.Selected = !curImage.Selected;
                            }
                            // The pressed image becomes the focus, so the next Shift-click extends
                            // from it.
                            imageB.Focused = true;
                        }
                        else
                        {
                            defaultBehavior = true;
                        }
                    }
                }
                else
                {
                    defaultBehavior = true;
                }

                if (defaultBehavior)
                {
                    // Originally, mouse down would unhighlight all the images, then
                    //  the mouse up would highlight the appropriate item.  But this
                    //  caused double updating of all the visible images on screen
                    //  (number = total of images in grid layout), so now mouse down
                    //  highlights an item, and mouse up un-highlights others if
                    //  neccessary.

                    if (this.pressImage == null)
                    {
                        // If the press wasn't over an image, unhighlight all
                        this.pmControl.UnselectAllImages();
                        // A plain press on empty space clears the selection and returns before any
                        // focus change; a drag from here becomes a marquee.
                        this.selectionChanged = true;
                        return;
                    }

                    // We know the press image isn't null so highlight it
                    if (!this.pressImage.Selected)
                    {
                        // Only a press on an unselected image replaces the selection; pressing an
                        // already selected image keeps the whole selection, so a drag from it
                        // carries every selected image into the file drop.
                        this.pmControl.UnselectAllImages();
                        this.pressImage.Selected = true;
                        this.selectionChanged = true;
                    }

                    // A plain press on an image always moves the focus to it, even if its
                    // selection did not change.
                    this.pressImage.Focused = true;
                }
            }
        }

        /// <summary>
        /// Handle the mouse drag event
        /// </summary>
        public override void OnMouseDrag(object sender, PInputEventArgs e)
        {
            if (this.disabled)
            {
                return;
            }

            base.OnMouseDrag(sender, e);

            // If left mouse button, try to start dragging the image
            if (e.Button == MouseButtons.Left)
            {
                if (!this.dragging)
                {
                    // Only start dragging once the mouse has moved far enough, so
                    // that clicking on an image doesn't start an unintentional drag.
                    float dist = PUtil.DistanceBetweenPoints(this.MousePressedCanvasPoint, e.CanvasPosition);
                    // Distance is measured in canvas coordinates between the press point recorded
                    // by the base class and the current pointer, so the threshold is the same at
                    // every zoom level.
                    if (dist >= Constants.MIN_DRAG_START_DISTANCE)
                    {
                        this.dragging = true;
                    }
                }

                if (this.dragging)
                {
                    // A drag that started off any image selects by marquee.
                    if (this.pressImage == null)
                    {
                        // Start the marquee selection
                        if (this.marquee == null)
                        {
                            // The first drag event past the threshold only creates the marquee,
                            // records its corner and prepares the sets, then returns; the bounds
                            // are first set on the next drag event.
                            this.marquee = new Marquee(this.pmControl);
                            this.pmControl.DecoratorLayer.AddChild(this.marquee);
                            this.marqueeStart = e.Position;
                            this.origSelection = new Hashtable();
                            // With Ctrl at marquee start the current selection is kept and
                            // recorded; without it the selection is cleared and origSelection
                            // stays empty, so each image the marquee touches is simply selected.
                            if (e.Modifiers == Keys.Control)
                            {
                                PMImageList selectedImages = this.pmControl.SelectedImagesReference;
                                foreach (PMImage image in selectedImages)
                                {
                                    this.origSelection.Add(image, image);
                                }
                            }
                            else if (this.pmControl.SelectedImagesReference.Count > 0)
                            {
                                this.pmControl.UnselectAllImages();
                                this.selectionChanged = true;
                            }
                            this.prevMarqueeTable = new Hashtable();
                            return;
                        }

                        // Update the marquee bounds
                        float x = Math.Min(e.Position.X, this.marqueeStart.X);
                        // The rectangle is normalised from the stored corner and the pointer so it
                        // works in any drag direction. E.g. corner (50,80) and pointer (20,100)
                        // give x 20, y 80, width 30, height 20.
                        float y = Math.Min(e.Position.Y, this.marqueeStart.Y);
                        float width = Math.Abs(e.Position.X - this.marqueeStart.X);
                        float height = Math.Abs(e.Position.Y - this.marqueeStart.Y);
                        this.marquee.Bounds = new RectangleF(x, y, width, height);

                        // Find the images inside the marquee
                        IList nodes = this.pmControl.LayoutLayer.GetAllNodes(new BoundsFilter(this.marquee.Bounds), null);
                        // GetAllNodes with BoundsFilter yields the pickable image nodes whose
                        // frame meets the marquee; they are folded into a set keyed by PMImage.
                        Hashtable marqueeTable = new Hashtable();
                        foreach (PNode node in nodes)
                        {
                            PMImage image = GetPMImageFromNode(node);
                            if (image != null)
                            {
                                marqueeTable.Add(image, image);
                            }
                        }

                        // Toggle the images that entered the marquee
                        foreach (PMImage image in marqueeTable.Keys)
                        {
                            // Only images new to the marquee since the last event change: each
                            // takes the opposite of its state in origSelection. E.g. with Ctrl
                            // held, an image selected at marquee start becomes unselected on
                            // entering.
                            if (this.prevMarqueeTable[image] == null)
                            {
                                bool newSelected = (this.origSelection[image] == null);
                                if (image.Selected != newSelected)
                                {
                                    image.Selected = newSelected;
                                    image.Focused = image.Selected;
                                    this.selectionChanged = true;
                                }
                            }
                        }

                        // Restore the images that left the marquee
                        foreach (PMImage image in this.prevMarqueeTable.Keys)
                        {
                            if (marqueeTable[image] == null)
                            {
                                // Images that left take back their origSelection state, so
                                // shrinking the marquee undoes earlier toggles. In both passes
                                // focus follows selection.
                                bool newSelected = (this.origSelection[image] != null);
                                if (image.Selected != newSelected)
                                {
                                    image.Selected = newSelected;
                                    image.Focused = image.Selected;
                                    this.selectionChanged = true;
                                }
                            }
                        }

                        // The current set becomes the baseline for the next drag event.
                        this.prevMarqueeTable = marqueeTable;
                    }
                    else
                    {
                        // A drag that started on an image starts a Windows file drop instead, at
                        // most once per press and only when something is selected.
                        if ((this.pmControl.SelectedImagesReference.Count > 0)
                             && !this.dragAndDropping)
                        {
                            // Put the currently-highlighted images onto the current dataObject
                            //  and start the drag
                            DataObject dataObject = new DataObject();
                            ICollection images = this.pmControl.SelectedImagesReference;
                            Hashtable imagePaths = new Hashtable();
                            foreach (PMImage image in images)
                            {
                                // Selected images are deduplicated by Path, so two images with the
                                // same path give one file entry.
                                if (imagePaths[image.Path] == null)
                                    imagePaths[image.Path] = image;
                            }
                            string[] paths = new string[imagePaths.Count];
                            int i = 0;
                            foreach (string path in imagePaths.Keys)
                            {
                                paths[i++] = path;
                            }
                            // FileDrop data is a string array of file paths, the standard Windows
                            // format for a list of files; the drop offers only Copy.
                            dataObject.SetData(DataFormats.FileDrop, paths);
                            // The Piccolo drag sequence is ended before DoDragDrop, which runs its
                            // own modal loop until the drop completes or is cancelled.
                            this.OnEndDrag(sender, e);
                            this.pmControl.DoDragDrop(dataObject, DragDropEffects.Copy);
                            // Set after DoDragDrop returns, so later drag events of this press
                            // start no second drop.
                            this.dragAndDropping = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handle the mouse up event
        /// </summary>
        public override void OnMouseUp(object sender, PInputEventArgs e)
        {
            if (this.disabled)
            {
                return;
            }

            base.OnMouseUp(sender, e);

            // If it's the left mouse button, report selection and focus changes.
            if (e.Button == MouseButtons.Left)
            {
                // Selection and focus events fire once per press and release, after any drag or
                // marquee, not at each change.
                if (this.selectionChanged)
                {
                    this.pmControl.OnSelectedImageChanged(new EventArgs());
                }

                // Compared with the focus captured at press time; an unchanged focus raises no
                // event.
                if (this.currentFocusImage != this.pmControl.FocusImage)
                {
                    this.pmControl.OnFocusImageChanged(new EventArgs());
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right press records the image but changes no selection; the release opens that
                // image's own context menu at the pointer, whose canvas position is in control
                // coordinates as Show expects.
                if ((this.pressImage != null) && (this.pressImage.ContextMenu != null))
                {
                    this.pressImage.ContextMenu.Show(pmControl, new Point((int)e.CanvasPosition.X, (int)e.CanvasPosition.Y));
                }
            }

            // Finally, mouse up means the marquee selection should go away
            if (this.marquee != null)
            {
                // The marquee is removed from the decorator layer and then disposed, which stops
                // its dash animation and releases its pen.
                this.marquee.RemoveFromParent();
                this.marquee.Dispose();
                this.marquee = null;
            }

            // Clear member variables
            this.pressImage         = null;
            this.origSelection      = null;
            this.prevMarqueeTable   = null;
            this.dragging           = false;
            this.dragAndDropping    = false;
            this.selectionChanged   = false;

            // Drops the next mouse move; see OnMouseMove.
            this.justPressedMouse   = true;
        }

        /// <summary>
        /// Handle the key down event
        /// </summary>
        public override void OnKeyDown(object sender, PInputEventArgs e)
        {
            if (this.disabled)
            {
                return;
            }

            // Zoom keys, and escape resets target.
            if (e.Modifiers == Keys.None)
            {
                switch (e.KeyCode)
                {
                    case Keys.A:
                    case Keys.I:
                    case Keys.Oemplus:
                        this.navigationEventHandler.ZoomInOut(NavigationEventHandler.NavDir.In, this.GetPMImageFromNode(e.PickedNode));
                        return;

                    case Keys.O:
                    case Keys.Z:
                    case Keys.OemMinus:
                        this.navigationEventHandler.ZoomInOut(NavigationEventHandler.NavDir.Out, this.GetPMImageFromNode(e.PickedNode));
                        return;

                    case Keys.Escape:
                        this.navigationEventHandler.Reset();

                        // If in single left-right strip view then zoom all out on escape.
                        if (this.pmControl.LayoutStyle.Equals(PMControl.LayoutStyles.Row))
                        {
                           // In Row layout Escape also zooms out with a null target.
                           this.navigationEventHandler.ZoomInOut(NavigationEventHandler.NavDir.Out, null);
                        }
                        return;
                }
            }

            // Select all
            if (e.Modifiers == Keys.Control)
            {
                // Select all raises the selection event at once; no focus event is raised.
                if (e.KeyCode == Keys.A)
                {
                    this.pmControl.SelectAllImages();
                    this.pmControl.OnSelectedImageChanged(new EventArgs());

                    return;
                }
            }

            // Only arrow and page keys go on to the navigation below; every other key is ignored.
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                    break;
                default:
                    return;
            }

            PMImage oldFocusImage = this.pmControl.FocusImage;
            // Without a focus image inside a group, the keys scroll the camera instead of moving
            // the focus.
            if ((oldFocusImage == null) || (oldFocusImage.ParentGroup == null))
            {
                RectangleF unionBounds = this.pmControl.UnionOfGroupBounds;

                // As with the wheel, a running animation's target is the starting point so
                // repeated keys add up.
                RectangleF camBounds;
                if (this.animationActivity == null)
                {
                    camBounds = this.pmControl.Canvas.Camera.ViewBounds;
                }
                else
                {
                    camBounds = this.animationViewBounds;
                }

                // Keyboard navigation when not over an image
                switch (e.KeyCode)
                {
                    // Up and Down move by SMALL_SCROLL_PERCENTAGE of the view height and the page
                    // keys by LARGE_SCROLL_PERCENTAGE; Left and Right move by the small fraction
                    // of the width only in Row layout. E.g. a 600-unit view and a fraction of 0.1
                    // would move 60 units.
                    case Keys.Up:
                        camBounds.Y -= Constants.SMALL_SCROLL_PERCENTAGE * camBounds.Height;
                        break;
                    case Keys.PageUp:
                        camBounds.Y -= Constants.LARGE_SCROLL_PERCENTAGE * camBounds.Height;
                        break;
                    case Keys.Down:
                        camBounds.Y += Constants.SMALL_SCROLL_PERCENTAGE * camBounds.Height;
                        break;
                    case Keys.PageDown:
                        camBounds.Y += Constants.LARGE_SCROLL_PERCENTAGE * camBounds.Height;
                        break;
                    case Keys.Left:
                        if (this.pmControl.LayoutStyle.Equals(PMControl.LayoutStyles.Row))
                        {
                            camBounds.X -= Constants.SMALL_SCROLL_PERCENTAGE * camBounds.Width;
                        }
                        break;
                    case Keys.Right:
                        if (this.pmControl.LayoutStyle.Equals(PMControl.LayoutStyles.Row))
                        {
                            camBounds.X += Constants.SMALL_SCROLL_PERCENTAGE * camBounds.Width;
                        }
                        break;
                }

                // The view is clamped into UnionOfGroupBounds on each axis, left or top edge
                // checked first. E.g. union Y 0 to 1000 with a 300-high view moved to Y 800 is
                // pulled back to 700.
                if (camBounds.X < unionBounds.X)
                {
                    camBounds.X = unionBounds.X;
                }
                else if (camBounds.X + camBounds.Width > unionBounds.X + unionBounds.Width)
                {
                    camBounds.X = unionBounds.X + unionBounds.Width - camBounds.Width;
                }
                if (camBounds.Y < unionBounds.Y)
                {
                    camBounds.Y = unionBounds.Y;
                }
                else if (camBounds.Y + camBounds.Height > unionBounds.Y + unionBounds.Height)
                {
                    camBounds.Y = unionBounds.Y + unionBounds.Height - camBounds.Height;
                }

                // Same single-animation rule as the wheel scroll.
                if (this.animationActivity != null)
                {
                    this.animationActivity.Terminate();
                }
                
                this.animationViewBounds = camBounds;
                this.animationActivity = this.pmControl.Canvas.Camera.AnimateViewToCenterBounds(camBounds, false, Constants.ANIMATION_TIME);
                if (this.animationActivity != null)
                {
                    this.animationActivity.ActivityFinished = new ActivityFinishedDelegate(this.AfterAnimation);
                }

                return;
            }

            // Stop any running scroll animation
            if (this.animationActivity != null)
            {
                // With a focus image, a running scroll animation is stopped and the field cleared
                // before the focus moves; it is refilled from EnsureVisible below.
                this.animationActivity.Terminate();
                this.animationActivity = null;
            }

            // Making a group keyboard active
            PMGroup parentGroup = oldFocusImage.ParentGroup;
            int gridWidth = parentGroup.GridSize.Width;
            int gridHeight = parentGroup.GridSize.Height;
            int oldX = oldFocusImage.GridPosition.X;
            int oldY = oldFocusImage.GridPosition.Y;
            int newX = oldX;
            int newY = oldY;

            // Filled only by Shift+Up and Shift+Down with the images passed between old and new
            // position; Shift+Left and Shift+Right collect none.
            ArrayList intermediateImages = new ArrayList();

            // Keyboard navigation when over an image group
            switch (e.KeyCode)
            {
                case Keys.Left:
                    // Move left until on an empty position or an image with a parent group
                    while (true)
                    {
                        // Left steps one column back, wrapping to the last column of the previous
                        // row. Cells holding an image whose ParentGroup is null are skipped; the
                        // loop ends on the first empty cell or grouped image, and past row 0 newY
                        // goes negative, so ending there depends on what GetImageAtPosition
                        // returns for that position.
                        newX--;
                        if (newX < 0)
                        {
                            newX = gridWidth - 1;
                            newY--;
                        }
                        PMImage newFocusImage = parentGroup.GetImageAtPosition(newY, newX);
                        if ((newFocusImage == null)
                            || (newFocusImage.ParentGroup != null))
                        {
                            // Found one so stop looping
                            break;
                        }
                    }

                    break;

                case Keys.Right:
                    // Move right until on an empty position or an image with a parent group
                    while (true)
                    {
                        // Right mirrors Left, wrapping to column 0 of the next row. E.g. in a
                        // 4-wide grid Right from x=3,y=1 goes to x=0,y=2.
                        newX++;
                        if (newX >= gridWidth)
                        {
                            newX = 0;
                            newY++;
                        }
                        PMImage newFocusImage = parentGroup.GetImageAtPosition(newY, newX);
                        if ((newFocusImage == null)
                            || (newFocusImage.ParentGroup != null))
                        {
                            // Found one so stop looping
                            break;
                        }
                    }

                    break;

                case Keys.Up:
                    // Move up until on an empty position or an image with a parent group
                    while (true)
                    {
                        // Up and Down keep the column and step whole rows.
                        newY--;
                        // With Shift, the cells between old and new position in reading order are
                        // collected: on the old row those left of the column, on the new row those
                        // right of it. E.g. width 5, Shift+Up from x=2,y=3 collects row 3 columns
                        // 1 and 0, then row 2 columns 4 and 3.
                        if ((newY >= 0) && (e.Modifiers == Keys.Shift))
                        {
                            for (int curX = newX - 1; curX >= 0; curX--)
                            {
                                PMImage curImage = parentGroup.GetImageAtPosition(oldY, curX);
                                if (curImage != null)
                                {
                                    intermediateImages.Add(curImage);
                                }
                            }
                            for (int curX = gridWidth - 1; curX > newX; curX--)
                            {
                                PMImage curImage = parentGroup.GetImageAtPosition(newY, curX);
                                if (curImage != null)
                                {
                                    intermediateImages.Add(curImage);
                                }
                            }
                        }
                        PMImage newFocusImage = parentGroup.GetImageAtPosition(newY, newX);
                        if ((newFocusImage == null)
                            || (newFocusImage.ParentGroup != null))
                        {
                            // Found one so stop looping
                            break;
                        }
                    }

                    break;

                case Keys.Down:
                    // Move down until on an empty position or an image with a parent group
                    while (true)
                    {
                        newY++;
                        // Shift+Down mirrors Shift+Up: the old row right of the column, then the
                        // new row left of it.
                        if ((newY < gridHeight) && (e.Modifiers == Keys.Shift))
                        {
                            for (int curX = newX + 1; curX < gridWidth; curX++)
                            {
                                PMImage curImage = parentGroup.GetImageAtPosition(oldY, curX);
                                if (curImage != null)
                                {
                                    intermediateImages.Add(curImage);
                                }
                            }
                            for (int curX = 0; curX < newX; curX++)
                            {
                                PMImage curImage = parentGroup.GetImageAtPosition(newY, curX);
                                if (curImage != null)
                                {
                                    intermediateImages.Add(curImage);
                                }
                            }
                        }
                        PMImage newFocusImage = parentGroup.GetImageAtPosition(newY, newX);
                        if ((newFocusImage == null)
                            || (newFocusImage.ParentGroup != null))
                        {
                            // Found one so stop looping
                            break;
                        }
                    }

                    break;

                // Page keys only scroll when there is no focus image; with one they do nothing.
                case Keys.PageUp:
                case Keys.PageDown:
                    return;

                default:
                    return;
            }

            // Moved onto an image so adjust the target
            PMImage newImage = parentGroup.GetImageAtPosition(newY, newX);
            // If the move ended on an empty cell, focus and selection stay as they were.
            if (newImage != null)
            {
                // Shift extends or shrinks the run as Shift-click does: moving onto an already
                // selected image deselects the one just left, otherwise the new image is selected,
                // and each collected image between is flipped.
                if (e.Modifiers == Keys.Shift)
                {
                    if (newImage.Selected)
                    {
                        PMImage oldImage = parentGroup.GetImageAtPosition(oldY, oldX);
                        if (oldImage != null)
                        {
                            oldImage.Selected = false;
                        }
                    }
                    else
                    {
                        newImage.Selected = true;
                    }
                    foreach (PMImage curImage in intermediateImages)
                    {
                        curImage.Selected = !curImage.Selected;
                    }
                }
                else
                {
                    // Without Shift the selection is cleared before the focus moves.
                    this.pmControl.UnselectAllImages();
                }
                this.pmControl.FocusImage = newImage;

                // The scroll that brings the new focus into view is tracked like a scroll
                // animation, so AfterAnimation updates thumbnails when it ends.
                this.animationActivity = newImage.EnsureVisible();
                if (this.animationActivity != null)
                {
                    this.animationActivity.ActivityFinished = new ActivityFinishedDelegate(this.AfterAnimation);
                }
            }

            // The events fire when newImage differs from the old focus; newImage is null when the
            // move ended on an empty cell.
            if (oldFocusImage != newImage)
            {
                this.pmControl.OnSelectedImageChanged(new EventArgs());
                this.pmControl.OnFocusImageChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Runs when a tracked camera animation finishes: thumbnail levels are updated for the
        /// settled view and the field is cleared, so the next scroll starts from the camera's real
        /// ViewBounds.
        /// </summary>
        protected void AfterAnimation(PActivity activity)
        {
            this.pmControl.ThumbnailManager.UpdateThumbLevels();
            this.animationActivity = null;
        }

        /////
        // Event Handlers
        /////

        private void hoverTimer_Tick(object sender, EventArgs e)
        {
            // Raises the hover event once for the image under the pointer when the delay expires,
            // then stops until OnMouseMove restarts the timer.
            this.pmControl.OnImageHover(new ImageEventArgs(this.currentHoverImage));
            this.hoverTimer.Stop();
        }

        /////////
        // Accessor methods
        /////////

        #region Accessor methods for autopan

        public virtual bool Autopan
        {
            get {
                return this.autopan;
            }
            set {
                this.autopan = value;
            }
        }

        /// <summary>
        /// These limits feed ValidatePanningDelta, which reads them at every drag step, so changes
        /// apply from the next step.
        /// </summary>
        public virtual float MinAutopanSpeed
        {
            get {
                return this.minAutopanSpeed;
            }
            set {
                this.minAutopanSpeed = value;
            }
        }

        public virtual float MaxAutopanSpeed
        {
            get {
                return this.maxAutopanSpeed;
            }
            set {
                this.maxAutopanSpeed = value;
            }
        }

        #endregion


        /////////
        // Protected methods
        /////////

        #region Protected methods for panning

        protected override void OnDragActivityStep(Object sender, PInputEventArgs e)
        {
            base.OnDragActivityStep(sender, e);

            // While a drag runs, each step of the drag activity checks whether the pointer has
            // left the camera and, if so, pans toward it.
            if (!this.autopan)
            {
                return;
            }
            
            // The camera's view is always changing when this activity runs, but the
            // camera asks it to stop running when the activity is terminated.

            PCamera camera = e.Camera;

            // Check each side . . .
            RectangleF view = camera.Bounds;
            PointF p = e.GetPositionRelativeTo(camera);
            // RectangleOutCode flags the sides of the camera bounds the pointer lies beyond, in
            // camera-local coordinates; with the pointer inside, no flag is set and delta stays
            // zero.
            PUtil.OutCode outCode = PUtil.RectangleOutCode(p, view);
            SizeF delta = SizeF.Empty;

            // Speed grows with the distance past the edge: 1 plus half the distance, then clamped
            // to the step limits, positive past the top or left edge and negative past the bottom
            // or right. E.g. 20 units above the top gives 11. Top and bottom exclude each other,
            // as do right and left, but both axes combine at a corner.
            if ((outCode & PUtil.OutCode.OUT_TOP) != 0)
            {
                delta.Height = ValidatePanningDelta(1.0f + 0.5f * Math.Abs(p.Y - view.Y));
            }
            else if ((outCode & PUtil.OutCode.OUT_BOTTOM) != 0)
            {
                delta.Height = ValidatePanningDelta(-1.0f - 0.5f * Math.Abs(p.Y - (view.Y + view.Height)));
            }
            if ((outCode & PUtil.OutCode.OUT_RIGHT) != 0)
            {
                delta.Width = ValidatePanningDelta(-1.0f - 0.5f * Math.Abs(p.X - (view.X + view.Width)));
            }
            else if ((outCode & PUtil.OutCode.OUT_LEFT) != 0)
            {
                delta.Width = ValidatePanningDelta(1.0f + 0.5f * Math.Abs(p.X - view.X));
            }


            // We're doing panning in camera coordinates, so we convert into that space.
            delta = camera.LocalToView(delta);


            // Make sure we don't pan off the end of the imageset.
            //
            if (delta.Width > 0f)
            {
                // After LocalToView the delta is in view coordinates, the same space as
                // ViewBounds. A positive width is cut so that the layer's left edge plus delta
                // does not pass the view's left edge; e.g. layer left 0, view left 5 and delta 8
                // give 5.
                if ((this.pmControl.LayoutLayer.Bounds.Left + delta.Width) > camera.ViewBounds.Left)
                {
                    delta.Width = camera.ViewBounds.Left - this.pmControl.LayoutLayer.Bounds.Left;
                }
            }
            else if (delta.Width < 0f)
            {
                // A negative width is cut the same way against the right edges.
                if ((this.pmControl.LayoutLayer.Bounds.Right + delta.Width) < camera.ViewBounds.Right)
                {
                    delta.Width = camera.ViewBounds.Right - this.pmControl.LayoutLayer.Bounds.Right;
                }
            }

            // Do the same in the up/down direction.
            //
            if (delta.Height > 0f)
            {
                // A positive height is cut against the top edges.
                if ((this.pmControl.LayoutLayer.Bounds.Top + delta.Height) > camera.ViewBounds.Top)
                {
                    delta.Height = camera.ViewBounds.Top - this.pmControl.LayoutLayer.Bounds.Top;
                }
            }
            else if (delta.Height < 0f)
            {
                // A negative height is cut against the bottom edges.
                if ((this.pmControl.LayoutLayer.Bounds.Bottom + delta.Height) < camera.ViewBounds.Bottom)
                {
                    delta.Height = camera.ViewBounds.Bottom - this.pmControl.LayoutLayer.Bounds.Bottom;
                }
            }


            // The camera moves only when some component is non-zero.
            if ((delta.Width != 0f) || (delta.Height != 0f))
            {
                camera.TranslateViewBy(delta.Width, delta.Height);
            }
        }

        protected override void OnDragActivityFinalStep(Object sender, PInputEventArgs e)
        {
            base.OnDragActivityFinalStep(sender, e);
            // When the drag ends, thumbnail levels are updated once for the final view, as after
            // scroll animations.
            this.pmControl.ThumbnailManager.UpdateThumbLevels();
        }

        /// <returns>The validated delta</returns>
        protected virtual float ValidatePanningDelta(float delta)
        {
            // Per-second speeds become distances per step by dividing by the steps per second.
            // E.g. a DragActivityStepInterval of 20 ms gives 50 steps per second, so a speed of
            // 500 becomes 10 per step.
            float minSpeedInPixels = this.minAutopanSpeed / (1000f / this.DragActivityStepInterval);
            float maxSpeedInPixels = this.maxAutopanSpeed / (1000f / this.DragActivityStepInterval);

            // Clamping works on the magnitude and the sign is restored after, so any non-zero
            // delta moves at least the minimum step in its own direction.
            bool negative = (delta < 0);

            delta = Math.Abs(delta);

            if (delta < minSpeedInPixels)
            {
                delta = minSpeedInPixels;
            }
            if (delta > maxSpeedInPixels)
            {
                delta = maxSpeedInPixels;
            }

            if (negative)
            {
                delta = -delta;
            }

            return delta;
        }
        #endregion




        /////////
        // Protected Helper Classes for selection + marquee
        /////////

        #region Protected Helper Classes for selection + marquee

        protected class Marquee : PNode
        {
            /// <summary>
            /// Rectangle outline node for the marquee with an animated dashed border; it owns its
            /// pen and a repeating activity, both released by Dispose.
            /// </summary>
            protected PMControl     pmControl;
            protected Pen           pen;
            protected PActivity     dashActivity;
            protected float         dashOffset      = 0.0f;

            public Marquee(PMControl pmControl)
            {
                this.pmControl = pmControl;

                this.Brush = null;
                this.pen = new Pen(Color.Black);
                this.pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                // A duration of -1 keeps the activity running until terminated; it steps every 10
                // ms, and adding it to the root's scheduler starts it.
                this.dashActivity = new PActivity(-1, 10);
                this.dashActivity.ActivityStepped = new ActivitySteppedDelegate(this.DashStep);
                this.pmControl.Canvas.Root.ActivityScheduler.AddActivity(this.dashActivity);
            }

            public void Dispose()
            {
                // Terminating the activity stops the scheduler from stepping and repainting the
                // node; OnMouseUp removes the node from its parent before calling this.
                this.dashActivity.Terminate();
                this.pen.Dispose();
            }

            protected void DashStep(PActivity activity)
            {
                // Each step applies the current offset, repaints and then shifts the offset by
                // 0.2, so the dashes crawl along the border.
                this.pen.DashOffset = this.dashOffset;
                this.InvalidatePaint();
                this.dashOffset -= 0.2f;
            }

            public override bool SetBounds(float x, float y, float width, float height)
            {
                return base.SetBounds(x, y, width, height);
            }

            protected override void Paint(PPaintContext paintContext)
            {
                Graphics g = paintContext.Graphics;

                // Dividing by the paint scale keeps the outline IMAGE_MARQUEE_WIDTH pixels wide on
                // screen at every zoom. E.g. a width of 2 at scale 4 draws a 0.5-unit line.
                this.pen.Width = Constants.IMAGE_MARQUEE_WIDTH / paintContext.Scale;

                g.DrawRectangle(this.pen, this.Bounds.X, this.Bounds.Y, this.Bounds.Width, this.Bounds.Height);
            }
        }



        /// <summary>
        /// Node filter for LayoutLayer.GetAllNodes that accepts image nodes meeting a rectangle
        /// given in global coordinates.
        /// </summary>
        protected class BoundsFilter : PNodeFilter
        {
            private RectangleF bounds;
            private RectangleF localBounds = RectangleF.Empty;

            //------------------------------------------------------------------------
            public BoundsFilter(RectangleF bounds)
            {
                this.bounds = bounds;
            }

            #region PNodeFilter methods
            //------------------------------------------------------------------------
            public virtual bool Accept(PNode node)
            {
                PMImage image = null;
                if (node is PMImage.PMImageNode)
                {
                    image = (node as PMImage.PMImageNode).PMImage;
                }
                
                if (image == null)
                {
                    return false;
                }

                // Accept images whose frame intersects the bounds.
                //
                this.localBounds = this.bounds;
                // The rectangle is converted into each image's own coordinates before the test, so
                // it lies in the same space as that image's FrameBounds.
                this.localBounds = image.GlobalToLocal(this.localBounds);
                
                bool inLocalBounds = image.FrameBounds.IntersectsWith(this.localBounds);
                // Image nodes that are not pickable are rejected even when they intersect.
                if (node.Pickable)
                {
                    return inLocalBounds;
                }
                else
                {
                    return false;
                }
            }

            //------------------------------------------------------------------------
            public virtual bool AcceptChildrenOf(PNode node)
            {
                // Children of every node are visited, so image nodes at any depth below the layout
                // layer are tested.
                return true;
            }
            #endregion
        }
        #endregion
    }
}
