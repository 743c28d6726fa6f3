/*
 * Turns mouse, wheel and keyboard input on a Piccolo canvas of image groups into camera navigation
 * and image selection. Mouse moves feed UpdateNavIndicator, which finds the group and image under
 * the mouse, sizes the indicator to the block of grid cells a zoom-in would show, and stores that
 * block as the indicator's target bounds. ZoomInOut later animates the camera to those bounds, and
 * AfterNavAnimation pushes the reached view scale onto a stack that zooming out pops. Arrow keys
 * pan the view or step between images in single image mode, while Shift or Control drags draw a
 * selection marquee or start a file drag. Two Windows Forms timers fade the indicator after idle
 * time and raise a hover event once the mouse rests on one image.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Activities;
using UMD.HCIL.Piccolo.Event;
using UMD.HCIL.Piccolo.Nodes;
using UMD.HCIL.Piccolo.Util;
using UMD.HCIL.PiccoloX.Nodes;

namespace Fenrofen.PhotoMesaControl {
	
	internal class NavigationEventHandler : PPanEventHandler {

        //----------------------
        // This class handles all mouse and keyboard events that control navigation.
        // It is also in charge of updating the navigation activity.
        // It uses a navigation indicator to indicate the zoom level and
        // current bounds of the navigation window. Also a preview is
        // shown when the mouse is over a PhotoMesaImage.
        //----------------------

        internal PreviewImage preview;
        internal NavIndicator navIndicator;
		protected PMControl pmControl;
        protected PointF prevPosition;
		protected MouseButtons singleClickButton;
        /// <summary>
        /// Last rectangle given to the indicator. UpdateNavIndicator compares against it so that an
        /// unchanged rectangle does not restart the bounds animation on every mouse move.
        /// </summary>
        protected RectangleF newBounds;
		/// <summary>
		/// Camera view scales, boxed as floats. AfterNavAnimation pushes one only when a zoom-in
		/// finishes, and ZoomInOut pops them when zooming out. Escape, a zoom-in while the
		/// indicator covers the whole group, and Reset clear it.
		/// </summary>
		protected Stack magHistory;
		/// <summary>
		/// History depth recorded on entering single image mode. Once zooming out pops the stack
		/// below this count, the mode is switched off again.
		/// </summary>
		protected int singleImageMagCount;
		/// <summary>
		/// Wheel and Shift+Up/Down steps that grow or shrink the indicator. It is reset to 0 when
		/// the group under the mouse changes and after every ZoomInOut, and UpdateNavIndicator
		/// rewrites it to match the cells that actually hold images.
		/// </summary>
		protected int navInflation = 0;
        /// <summary>
        /// Side length, in grid cells, of the square block the indicator covers in group mode. It
        /// is forced odd and at least 1, and a value of 1 lets the next zoom-in enter single image
        /// mode.
        /// </summary>
        protected int navCells;
		/// <summary>
		/// Kind of navigation in progress. AfterNavAnimation reads it to decide whether the
		/// finished animation should push a history entry.
		/// </summary>
		protected NavDir navDir = NavDir.None;
		/// <summary>
		/// Image last under the mouse or reached with Control+arrow. AfterNavAnimation uses it,
		/// with prevPosition, to place the indicator again once the view has moved.
		/// </summary>
		protected PMImage prevPickedImage = null;
		protected PMGroup prevGroup = null;
		protected PMImage singleClickImage = null;
		/// <summary>
		/// Running indicator-bounds animation, if any. It is terminated before a new one starts so
		/// that two animations never fight over the indicator.
		/// </summary>
		protected PActivity navIndicatorBoundsActivity = null;
		/// <summary>
		/// Camera animation started by ZoomInOut. It is cleared in AfterNavAnimation and detached
		/// and terminated when a new zoom begins before it ends.
		/// </summary>
		protected PActivity viewBoundsActivity = null;
		protected bool singleImageMode = false;
		protected PMImage singleImage = null;
		protected PMGroup singleImageGroup = null;
		/// <summary>
		/// True when the indicator was set to the whole group's image bounds. A zoom-in in that
		/// state leaves single image mode and clears the history.
		/// </summary>
		protected bool navBoundsIsAll = false;
		protected Cursor blankCursor = null;
	    /// <summary>
	    /// Image the hover timer is counting for. The timer restarts only when the image under the
	    /// mouse changes, so one resting period raises at most one hover event.
	    /// </summary>
	    protected PMImage currentHoverImage;
	    protected int hoverImageEnterTime;
	    protected System.Windows.Forms.Timer hoverTimer;
		protected bool repImageMode = false;
		/// <summary>
		/// Counts down NAV_INDICATOR_TIMEOUT after the last indicator update; its tick fades the
		/// indicator and hides the cursor.
		/// </summary>
		protected System.Windows.Forms.Timer navIndicatorTimer;
		protected bool disabled = false;
		/// <summary>
		/// Set by OnDoubleClick and consumed by the next plain left release, which then zooms out
		/// instead of in.
		/// </summary>
		private bool doubleClick = false;

		#region marquee-stuff

		/// <summary>
		/// Exists only while a Shift or Control left drag that began off any image is in progress;
		/// OnMouseUp removes and disposes it.
		/// </summary>
		protected Marquee marquee = null;
		protected PointF marqueeStart;
		/// <summary>
		/// Image under the mouse at press time. When it is null a modified drag draws the marquee,
		/// otherwise a modified drag starts a file drag.
		/// </summary>
		protected PMImage pressImage = null;
		/// <summary>
		/// Becomes true once a modified left drag has moved at least MIN_DRAG_START_DISTANCE from
		/// the press point, so small jitters during a click do not start a marquee.
		/// </summary>
		protected bool dragging = false;
		protected bool dragAndDropping = false;
		protected bool selectionChanged = false;
		/// <summary>
		/// Images that were selected when the marquee started, keyed by themselves. It is filled
		/// only for Shift drags, so a Control drag starts from an empty selection.
		/// </summary>
		protected Hashtable origSelection = null;
		/// <summary>
		/// Images that were inside the marquee at the previous drag step. Only the difference
		/// against the current step is applied.
		/// </summary>
		protected Hashtable prevMarqueeTable = null;
		/// <summary>
		/// Focus image at press time. OnMouseUp compares it with the focus after release to decide
		/// whether to raise the focus-changed event.
		/// </summary>
		protected PMImage currentFocusImage = null;
    
		//
		//  Hilite rectangle
		//
        protected class Marquee : PNode {
	        protected PMControl pmControl;
	        protected Pen pen;
	        protected PActivity dashActivity;
	        protected float dashOffset = 0;
	        
	        public Marquee(PMControl pmControl) {
		        this.pmControl = pmControl;
		        Brush = null;
		        pen = new Pen(Color.Black);
		        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
		        // Negative duration keeps the activity stepping, every 10 ms, until Dispose
		        // terminates it.
		        dashActivity = new PActivity(-1, 10);
		        dashActivity.ActivityStepped = new ActivitySteppedDelegate(DashStep);
		        pmControl.Canvas.Root.ActivityScheduler.AddActivity(dashActivity);
	        }
	        
	        public void Dispose() {
				// The scheduler would keep stepping this node after it left the scene, so the
				// activity is ended here along with the pen.
				dashActivity.Terminate();
				pen.Dispose();
	        }
	        
	        protected void DashStep(PActivity activity) {
		        pen.DashOffset = dashOffset;
		        InvalidatePaint();
		        // Each step moves the dashes by 0.2 units; the value is not wrapped, so it keeps
		        // decreasing for as long as the marquee lives.
		        dashOffset = dashOffset - 0.2f;
	        }
	        
	        public override bool SetBounds(float x, float y, float width, float height) {
		        return base.SetBounds(x, y, width, height);
	        }
   
	        protected override void Paint(PPaintContext paintContext) {
		        Graphics g = paintContext.Graphics;
		        // Dividing by the paint scale keeps the stroke width constant on screen. For
		        // example, a width of 2 at scale 4 draws 0.5 local units, which is 2 pixels.
		        pen.Width = Constants.IMAGE_MARQUEE_WIDTH / paintContext.Scale;
		        g.DrawRectangle(pen, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
	        }
        }

		#endregion
		
		//
		// Filter accepting images whose frames intersect the given bounds
		//
        protected class BoundsFilter : PNodeFilter {
	        /// <summary>
	        /// Given in global coordinates; each image converts its own copy into local space
	        /// before testing.
	        /// </summary>
	        private RectangleF bounds;
	        private RectangleF localBounds = RectangleF.Empty;
    
	        public BoundsFilter(RectangleF bounds) {
		        this.bounds = bounds;
	        }
        
	        /// <summary>
	        /// Accepts only pickable image nodes whose frame overlaps the bounds after those bounds
	        /// are mapped into that image's local coordinates. Every other node is rejected.
	        /// </summary>
	        public virtual bool Accept(PNode node) {
		        PMImage pmImage = null;
		        if ((node as PMImage.PMImageNode) != null)
			        pmImage = (node as PMImage.PMImageNode).PMImage;
		        if (pmImage == null)
			        return false;
		        localBounds = bounds;
		        localBounds = pmImage.GlobalToLocal(localBounds);
		        bool inLocalBounds = pmImage.FrameBounds.IntersectsWith(localBounds);
		        if (node.Pickable)
			        return inLocalBounds;
		        else
			        return false;
	        }
	        /// <summary>
	        /// Every child is visited, so images nested at any depth under the layout layer are
	        /// tested.
	        /// </summary>
	        public virtual bool AcceptChildrenOf(PNode node) {
		        return true;
	        }
        }

		/// <summary>
		/// Pan is used for arrow-key moves and None after a navigation that needed no animation.
		/// Only In causes a history push.
		/// </summary>
		internal enum NavDir {
			None = 0,
			In = 1,
			Out = 2,
			Pan = 3
		}
		
		#region constructor
		
		//
		// Constructor
		//
		public NavigationEventHandler(PMControl pmControl) {
			this.pmControl = pmControl;
			// Piccolo's input filter delegate is cleared here.
			this.AcceptsEvent = null;
			
			magHistory = new Stack();
			
			navIndicator = new NavIndicator(pmControl);
			
			preview = new PreviewImage(pmControl);
			// The preview lives on the decorator layer so that it draws above the images.
			pmControl.DecoratorLayer.AddChild(preview);
			
			navIndicatorTimer = new System.Windows.Forms.Timer();
			navIndicatorTimer.Interval = Constants.NAV_INDICATOR_TIMEOUT;
			// The timer stays stopped until the first indicator update starts it.
			navIndicatorTimer.Stop();
			navIndicatorTimer.Tick += new EventHandler(navIndicatorTimer_Tick);
			
			// This is the WinForms leave event of the canvas, separate from Piccolo's OnMouseLeave
			// below. It fades the indicator but keeps the cursor visible.
			pmControl.Canvas.MouseLeave += new EventHandler(Canvas_MouseLeave);
			
			// Cursor shown during a zoom animation so the pointer does not move over content while
			// the view changes.
			blankCursor = new Cursor(this.GetType().Module.Assembly.GetManifestResourceStream("PhotoMesaControl.Resources.blank-cursor.cur"));

			this.MinAutopanSpeed = 0.1f;
			this.MaxAutopanSpeed = 2f;
			this.MinDragStartDistance = Constants.MIN_DRAG_START_DISTANCE;

			repImageMode = pmControl.RepresentativeImageMode;

			currentHoverImage = null;
			hoverImageEnterTime = 0;
			hoverTimer = new System.Windows.Forms.Timer();
			hoverTimer.Interval = pmControl.ImageHoverTime;
			hoverTimer.Enabled = true;
			// Enabled and then stopped, so the hover timer begins idle; OnMouseMove starts it when
			// an image comes under the mouse.
			hoverTimer.Stop();
			hoverTimer.Tick += new EventHandler(hoverTimer_Tick);
		}
		#endregion
		
		#region modes

		//
		// SingleImageMode
		//
		protected bool SingleImageMode {
			get {return singleImageMode;}
			// The setter also refreshes the indicator style, because the OutlineBlock style
			// depends on this mode.
			set {singleImageMode = value;
				 UpdateRenderStyle();}
		}
		
		protected bool RepImageMode {
			get {return repImageMode;}
			set {repImageMode = value;
				 // True shows representative images in every group. False with the control out of
				 // representative mode shows full contents everywhere, and false with the control
				 // still in that mode shows full contents only for the selected group. Thumbnail
				 // levels are then recomputed for the new visibility.
				 if (repImageMode) {
				     foreach (PMGroup group in pmControl)
                        group.ShowRepImages = true;
				 }
				 else {
				     if (!pmControl.RepresentativeImageMode) {
                        foreach (PMGroup group in pmControl)
                            group.ShowRepImages = false;
                     }
                     else {
                        foreach (PMGroup group in pmControl)
                            if (group.Selected)
                                group.ShowRepImages = false;
                            else
                                group.ShowRepImages = true;
                    }
                 }
                 pmControl.ThumbnailManager.UpdateThumbLevels();
			}
		}
		
		internal void UpdateRepImageMode ()
		{
            this.RepImageMode = pmControl.RepresentativeImageMode;
		}
		#endregion

		#region utilities

        internal void UpdateRenderStyle() {            
            // Outline and Block map straight across. OutlineBlock draws a block only in single
            // image mode and an outline otherwise.
            if (pmControl.NavIndicatorStyle == PMControl.NavIndicatorStyles.Outline)
                navIndicator.RenderStyle = NavIndicator.RenderStyles.Outline;
            else if (pmControl.NavIndicatorStyle == PMControl.NavIndicatorStyles.OutlineBlock)
            {
                if (this.singleImageMode)
                    navIndicator.RenderStyle = NavIndicator.RenderStyles.Block;
                else
                    navIndicator.RenderStyle = NavIndicator.RenderStyles.Outline;
            }
            else if (pmControl.NavIndicatorStyle == PMControl.NavIndicatorStyles.Block)
                navIndicator.RenderStyle = NavIndicator.RenderStyles.Block;
        }

		//
		// Reset
		//
		public void Reset() {
			// Returns to the overview state: the indicator and preview are removed, single image
			// mode ends and the zoom history is emptied. The preview is taken off its layer here,
			// not only hidden.
			Hide();
			preview.RemoveFromParent();
			singleImage = null;
			singleImageGroup = null;
			SingleImageMode = false;
			navBoundsIsAll = false;
			magHistory.Clear();
		}
		
		//
		// Hide
		//
		public void Hide() {
			// Stopping the timer first keeps a pending tick from fading an indicator that has
			// already been removed.
			navIndicatorTimer.Stop();

			preview.Hide();
			navIndicator.RemoveFromParent();
		}

		//
		// Fade
		//
		public void Fade(bool hideCursor) {
			navIndicator.Fade(hideCursor);
			// Stopped so the idle timer does not fade the indicator a second time.
			navIndicatorTimer.Stop();
		}
		
		//
		// Disable
		//
		internal void Disable() {
			// Hides the indicator and preview before the flag is set, so nothing stays on screen
			// while the handlers that check the flag return early.
			Hide();
			this.disabled = true;
		}
		
		//
		// Enable
		//
		internal void Enable() {
			this.disabled = false;
    }
		#endregion
		
		#region NavIndicatorTimer-stuff

		//
		//
		//
		private void navIndicatorTimer_Tick (object sender, EventArgs e)
		{
			// Runs after NAV_INDICATOR_TIMEOUT with no indicator update and hides the cursor along
			// with the indicator.
			Fade(true);	
		}
		
		#endregion

		#region utility-methods

		//
		//
		//
		protected PMImage GetPMImageFromNode(PNode node) {
			// Only the node itself is tested: any node that is not an image node, including an
			// image's child nodes, gives null.
			PMImage pmImage = null;
			if (node as PMImage.PMImageNode != null)
				pmImage = (node as PMImage.PMImageNode).PMImage;
			return pmImage;
		}
		#endregion
		
		#region Event-handling methods	

		/// <summary>
		/// Handles a mouse wheel event by zooming in or out.
		/// </summary>
		/// <param name="sender"> the object sending the event </param>
		/// <param name="e"> the input event </param>
		public override void OnMouseWheel(Object sender, PInputEventArgs e) {
			if (disabled)
				return;

			// A positive delta lowers navInflation, which in group mode adds two cells to the
			// indicator's block side. For example, with an inflated base of 5, navInflation going
			// from 0 to -1 turns a 5-cell block into 7 cells.
			if (e.WheelDelta > 0)
				navInflation--;
			else
				navInflation++;
				
			// Recomputed at once at the event's picked node and position, so the indicator resizes
			// without the mouse moving.
			UpdateNavIndicator(e.PickedNode, e.Position);
		}
		
		//
		// OnKeyDown
		//
		public override void OnKeyDown(Object sender, PInputEventArgs e) {
			if (disabled)
				return;			
			// Keys are ignored while representative images are shown.
			if (RepImageMode)
				return;

			if (e.Modifiers == Keys.Shift) {
				// The arrow cursor shown here is put back by OnKeyUp.
				pmControl.Cursor = Cursors.Arrow;
				bool handled = true;
				switch (e.KeyCode) {
					case Keys.Up: navInflation--; break;
					case Keys.Down: navInflation++; break;
					// Returns before the indicator refresh, since Shift+A changes only the
					// selection.
					case Keys.A: pmControl.SelectAllImages(); pmControl.OnSelectedImageChanged(new EventArgs()); return;
					default: handled = false; break;
				}
				if (handled)
					OnMouseMove(sender, e);
			}
			else if (e.Modifiers == Keys.Control) {
				pmControl.Cursor = Cursors.Arrow;
				// Control+arrow moves the indicator from the image last picked to its grid
				// neighbour. GetImageAtPosition takes the row first, so Y comes before X. Nothing
				// happens at a grid edge or when no image was picked.
				PMImage focusImage = prevPickedImage;
				if (focusImage != null) {
					Point gridPos = focusImage.GridPosition;
					PMGroup parentGroup = focusImage.ParentGroup;
					PMImage nextImage = null;
					switch (e.KeyCode) {
						case Keys.Left: nextImage = parentGroup.GetImageAtPosition(gridPos.Y, gridPos.X - 1); break;
						case Keys.Right: nextImage = parentGroup.GetImageAtPosition(gridPos.Y, gridPos.X + 1); break;
						case Keys.Up: nextImage = parentGroup.GetImageAtPosition(gridPos.Y - 1, gridPos.X); break;
						case Keys.Down: nextImage = parentGroup.GetImageAtPosition(gridPos.Y + 1, gridPos.X); break;
					}
					if (nextImage != null) {
						// The neighbour's centre stands in for the mouse position, so the
						// indicator centres on that image exactly as if the mouse were over it.
						PointF position = new PointF(nextImage.X + nextImage.Width/2, nextImage.Y + nextImage.Height/2);
						UpdateNavIndicator(nextImage.imageNode, position);
						prevPickedImage = nextImage;
					}
					else
						return;
				}
				else
					return;
			}
			else if (e.Modifiers == Keys.None) {
				RectangleF nextBox;
				// In single image mode the arrow keys step the viewed image through its group's
				// grid and wrap at the edges. This path depends on singleImage being set whenever
				// singleImageMode is true.
				if (singleImageMode) {
					Point imagePos = singleImage.GridPosition;
					PMGroup imageGroup = singleImageGroup;
					PMImage nextImage = null;
					Point nextGridPos;
					Point prevGridPos = new Point(imagePos.X, imagePos.Y);
					nextGridPos = prevGridPos;
					nextBox = RectangleF.Empty;
					switch (e.KeyCode) {
						case Keys.Left:
							// Left tries the cell to the left, then the last column of the row
							// above, then scans backward from the bottom-right cell until it finds
							// an image. The outer loop repeats while the found image has no parent
							// group, and stops if it comes back to the starting cell.
							do {
								nextGridPos = new Point(imagePos.X - 1, imagePos.Y);
								nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
								if (nextImage == null) {
									//wrap backwards one row
									nextGridPos = new Point(imageGroup.GridSize.Width - 1, imagePos.Y - 1);
									nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
									if (nextImage == null) {
										//wrap around to the bottom
										nextGridPos = new Point(imageGroup.GridSize.Width - 1, imageGroup.GridSize.Height - 1);
										do {
											nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
											nextGridPos.X--;
											if (nextGridPos.X < 0) {
												//back up one row
												nextGridPos.X = imageGroup.GridSize.Width - 1;
												nextGridPos.Y--;
											}
										} while (nextImage == null);
									}
								}
								imagePos = nextGridPos;
							} while (nextImage.ParentGroup == null && imagePos != prevGridPos);
							nextBox = nextImage.FrameBounds;
							navDir = NavDir.Pan;
							break;
						case Keys.Space:
						case Keys.Right:
							// Right and Space try the next column, then column 0 of the next row,
							// then wrap to cell (0,0).
							do {
								nextGridPos = new Point(imagePos.X + 1, imagePos.Y);
								nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
								if (nextImage == null) {
									//wrap to the top of the next row down
									nextGridPos = new Point(0, imagePos.Y + 1);
									nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
									if (nextImage == null) {
										//wrap around to the top
										nextGridPos = new Point(0, 0);
										nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
									}
								}
								imagePos = nextGridPos;
							} while (nextImage.ParentGroup == null && imagePos != prevGridPos);							
							nextBox = nextImage.FrameBounds;
							navDir = NavDir.Pan;
							break;
						case Keys.Up:
							// Up tries the row above, then the bottom row of the column to the
							// left, then scans upward and leftward from the bottom-right cell
							// until it finds an image.
							do {
								nextGridPos = new Point(imagePos.X, imagePos.Y - 1);
								nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
								if (nextImage == null) {
									//wrap to the end of the same col
									nextGridPos = new Point(imagePos.X - 1, imageGroup.GridSize.Height - 1);
									nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
									if (nextImage == null) {
										//wrap around to the end
										nextGridPos = new Point(imageGroup.GridSize.Width - 1, imageGroup.GridSize.Height - 1);
										do {
											nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
											nextGridPos.Y--;
											if (nextGridPos.Y < 0) {
												//wrap left one col
												nextGridPos.Y = imageGroup.GridSize.Height - 1;
												nextGridPos.X--;
											}
										} while (nextImage == null);
									}
								}
								imagePos = nextGridPos;
							} while (nextImage.ParentGroup == null && imagePos != prevGridPos);
							nextBox = nextImage.FrameBounds;
							navDir = NavDir.Pan;
							break;
						case Keys.Down:
							// Down tries the row below, then row 0 of the next column, then wraps
							// to cell (0,0).
							do {
								nextGridPos = new Point(imagePos.X, imagePos.Y + 1);
								nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
								if (nextImage == null) {
									//wrap to the beginning of the next col
								nextGridPos = new Point(imagePos.X + 1, 0);
								nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
								if (nextImage == null) {
									//wrap around to the beginning
									nextGridPos = new Point(0, 0);
									nextImage = imageGroup.GetImageAtPosition(nextGridPos.Y, nextGridPos.X);
								}
							}
							imagePos = nextGridPos;
						} while (nextImage.ParentGroup == null && imagePos != prevGridPos);				
						nextBox = nextImage.FrameBounds;
						navDir = NavDir.Pan;
						break;
					case Keys.PageDown:
					case Keys.OemMinus:
						// Zoom keys leave nextBox empty, so only ZoomInOut moves the camera and
						// the block below is skipped.
						ZoomInOut(NavDir.Out, GetPMImageFromNode(e.PickedNode));
						navDir = NavDir.Out;
						break;
					case Keys.PageUp:
					case Keys.Oemplus:
						ZoomInOut(NavDir.In, GetPMImageFromNode(e.PickedNode));
						navDir = NavDir.In;
						break;
					case Keys.Escape:
						// Escape animates to the whole layout. nextImage is still null here, so
						// the block below sets singleImage to null and leaves single image mode.
						nextBox = pmControl.UnionOfGroupBounds;
						navDir = NavDir.Out; //for preview behavior
						magHistory.Clear();
						break;
					// These keys are taken without any action; nextBox stays empty, so nothing
					// moves.
					case Keys.IMEConvert: 
						break;
					case Keys.IMENonconvert: 
						break;
					case Keys.IMEAccept: 
						break;
					case Keys.IMEModeChange: 
						break;
					case Keys.End: 
						break;
					case Keys.Home: 
						break;
					case Keys.Oemcomma: 
						break;
					}
					if (!nextBox.IsEmpty) {
						// High-resolution images are unloaded before moving to the next image, and
						// the new image is then set to the highest thumbnail level.
						pmControl.ThumbnailManager.UnloadHiresImages();
						PActivity a = pmControl.Canvas.Camera.AnimateViewToCenterBounds(nextBox, true, Constants.ANIMATION_TIME);
						singleImage = nextImage;
						prevPickedImage = singleImage;
						if (singleImage == null)
							SingleImageMode = false;
						else {
							singleImage.ThumbLevel = Constants.THUMB_WIDTHS.Length - 1;
							singleImageGroup = singleImage.ParentGroup;
						}
						// A null activity means the camera was already there. The follow-up work
						// then runs at once, with navDir None so no history entry is pushed.
						if (a == null) {
							navDir = NavDir.None;
							AfterNavAnimation(null);
						}
						else {
							// Stepping between images is a pan, so the finished animation does not
							// add a zoom level to the history.
							navDir = NavDir.Pan;
							a.ActivityFinished = new ActivityFinishedDelegate(AfterNavAnimation);
						}
					}
				}
				else {
					RectangleF unionBox = pmControl.UnionOfGroupBounds;
					RectangleF viewBounds = pmControl.Canvas.Camera.ViewBounds;
					// Edge tolerance of 0.1% of the view size, so float error never makes the view
					// seem short of the layout edge. For example, a 2000-unit wide view gets eps =
					// 2.
					float eps = viewBounds.Width * .001f;
					float epsY = viewBounds.Height * .001f;
					float percentage = Constants.NAV_INDICATOR_PAN_PERCENTAGE;
					switch (e.KeyCode) {
						// Left pans by NAV_INDICATOR_PAN_PERCENTAGE of the view width. At the left
						// edge it jumps to the right edge one step higher, or to the bottom-right
						// corner if it is also at the top. For example, with a percentage of 0.25
						// and a view 400 wide, one press moves 100 units.
						case Keys.Left:
							if (viewBounds.X <= unionBox.X + eps) {
								if (viewBounds.Y <= unionBox.Y + epsY) {
									viewBounds.X = unionBox.X + unionBox.Width - viewBounds.Width;
									viewBounds.Y = unionBox.Y + unionBox.Height - viewBounds.Height;
					}
					else {
						viewBounds.X = unionBox.X + unionBox.Width - viewBounds.Width;
						viewBounds.Y -= percentage * viewBounds.Height;
					}
				}
				else
					viewBounds.X -= percentage * viewBounds.Width;
							navDir = NavDir.Pan;
							break;
						case Keys.Right:
							// Right pans right. At the right edge it goes to the layout's left
							// side one step lower, or back to the origin from the bottom-right
							// corner; the clamp below then applies.
							if (viewBounds.X + viewBounds.Width >= unionBox.X + unionBox.Width - eps) {
								if (viewBounds.Y + viewBounds.Height >= unionBox.Y + unionBox.Height - epsY) {
									viewBounds.X = 0;
									viewBounds.Y = 0;
							}
							else {
								viewBounds.X = unionBox.X;
								viewBounds.Y += percentage * viewBounds.Height;
							}
						}
						else
							viewBounds.X += percentage * viewBounds.Width;
						navDir = NavDir.Pan;
						break;
					case Keys.Up:
						// Up pans up. At the top edge it jumps to the bottom, one step further
						// left, or to the bottom-right corner if it is also at the left edge.
						if (viewBounds.Y <= unionBox.Y + epsY) {
							if (viewBounds.X <= unionBox.X + eps) {
								viewBounds.Y = unionBox.Y + unionBox.Height - viewBounds.Height;
								viewBounds.X = unionBox.X + unionBox.Width - viewBounds.Width;
							}
							else {
								viewBounds.Y = unionBox.Y + unionBox.Height - viewBounds.Height;
								viewBounds.X -= percentage * viewBounds.Width;
							}
						}
						else
							viewBounds.Y -= percentage * viewBounds.Height;
				navDir = NavDir.Pan;
						break;
					case Keys.Down:
						// Down pans down. At the bottom edge it goes to the top one step to the
						// right, or back to the origin from the bottom-right corner.
						if (viewBounds.Y + viewBounds.Height >= unionBox.Y + unionBox.Height - epsY) {
							if (viewBounds.X + viewBounds.Width >= unionBox.X + unionBox.Width - eps) {
								viewBounds.Y = 0;
								viewBounds.X = 0;
							}
							else {
								viewBounds.Y = unionBox.Y;
								viewBounds.X += percentage * viewBounds.Width;
							}
						}
						else
							viewBounds.Y += percentage * viewBounds.Height;
						navDir = NavDir.Pan;
						break;
					case Keys.PageDown:
					case Keys.OemMinus:
						ZoomInOut(NavDir.Out, GetPMImageFromNode(e.PickedNode));
						navDir = NavDir.Out;
						break;
					case Keys.PageUp:
					case Keys.Oemplus:
						ZoomInOut(NavDir.In, GetPMImageFromNode(e.PickedNode));
						navDir = NavDir.In;
						break;
					case Keys.Escape:
						// Escape shows every group and forgets the zoom history.
						viewBounds = unionBox;
						navDir = NavDir.Pan;
						magHistory.Clear();
						break;
					case Keys.End: 
						break;
					case Keys.Home: 
						break;
					case Keys.Oemcomma: 
						break;
					}
					// Keeps the view inside the union of group bounds on each axis, pulling it
					// back from the near side first and then from the far side.
					if (viewBounds.X < unionBox.X)
						viewBounds.X = unionBox.X;
					else if (viewBounds.X + viewBounds.Width > unionBox.X + unionBox.Width)
						viewBounds.X = (unionBox.X + unionBox.Width) - viewBounds.Width;
					if (viewBounds.Y < unionBox.Y)
						viewBounds.Y = unionBox.Y;
					else if (viewBounds.Y + viewBounds.Height > unionBox.Y + unionBox.Height)
						viewBounds.Y = (unionBox.Y + unionBox.Height) - viewBounds.Height;
					// Only pans and Escape animate here; the zoom keys already started their own
					// animation in ZoomInOut.
					if (navDir == NavDir.Pan) {
						PActivity a = 
							pmControl.Canvas.Camera.AnimateViewToCenterBounds(viewBounds, 
																			  true, 
							                                                  Constants.ANIMATION_TIME);	
						if (a == null) {
							navDir = NavDir.None;
							AfterNavAnimation(null);
						}
						else
							a.ActivityFinished = new ActivityFinishedDelegate(AfterNavAnimation);
					}	
				}
			}
		}

      //
		// OnKeyUp
		//
		public override void OnKeyUp(Object sender, PInputEventArgs e) {
			base.OnKeyUp(sender, e);
			// Undoes the arrow cursor that Shift and Control key presses set.
			pmControl.Cursor = pmControl.NavCursor;
		}


		/// <summary>
		/// Handles a mouse moved event.
		/// </summary> 
		/// <param name="sender"> the object sending the event </param>
		/// <param name="e"> the input event </param>
		public override void OnMouseMove(Object sender, PInputEventArgs e) {
			if (disabled)
				return;

			base.OnMouseMove(sender, e);
			UpdateNavIndicator(e.PickedNode, e.Position);
			// The picked image and position are kept so that AfterNavAnimation can place the
			// indicator again, and Control+arrow can step from this image.
			prevPickedImage = GetPMImageFromNode(e.PickedNode);
			prevPosition = e.Position;

			// The hover countdown restarts only when the image under the mouse changes, and it
			// stays stopped over empty space.
			if (prevPickedImage != currentHoverImage) {
                currentHoverImage = prevPickedImage;
                hoverTimer.Stop();
                if (currentHoverImage != null)
                    hoverTimer.Start();
			}
        }

        //
		//
		//
		internal void UpdateNavIndicator(PNode pickedNode, PointF position) {
			bool animateIndicatorBounds = true;
			// The magnification is cleared on every update and set again only for the viewed image
			// in single image mode.
			pmControl.Cursor = pmControl.NavCursor;
		    navIndicator.Magnification = 0;
		    
			//
			// Get the group and image that are under the mouse.
			//
			PMGroup mouseGroup = null;
			PMImage mouseImage = null;
			// Walks up from the picked node. Image nodes record the image and continue to their
			// parent, a group node ends the walk, and any other node ends it without finding a
			// group.
			while (pickedNode != null) {
				if (pickedNode as PMImage.PMImageNode != null) {
					mouseImage = (pickedNode as PMImage.PMImageNode).PMImage;
					pickedNode = pickedNode.Parent;
				} else if (pickedNode as PMGroup.PMGroupNode != null) {
					mouseGroup = (pickedNode as PMGroup.PMGroupNode).PMGroup;
					pickedNode = null;
				} else {
					pickedNode = null;
				}
			}
			
			// The group under the mouse becomes the selected group, so moving over empty space
			// sets it to null.
			pmControl.SelectedGroup = mouseGroup;

			//
			// Handling group switching for nav indicator inflation
			//
			if (prevGroup != mouseGroup) {
				// A new group starts from the default indicator size.
				navInflation = 0;
				prevGroup = mouseGroup;
			}
			
			navBoundsIsAll = false;
			// The indicator is shown only for the TreeMap layout, over a group that shows its full
			// images rather than representative ones. In every other case it is removed.
			if (pmControl.LayoutStyle == PMControl.LayoutStyles.TreeMap) {
				if ((mouseGroup != null && !pmControl.RepresentativeImageMode) ||
				    (mouseGroup != null && pmControl.RepresentativeImageMode && !mouseGroup.ShowRepImages)) {
					PointF pos = position;
					// Converts the indicator's line width from screen pixels into canvas units.
					// For example, 4 pixels at view scale 2 is 2 units, and the bounds are later
					// inflated by that much on each side.
					float blackLineLen = Constants.NAV_INDICATOR_THICK_WIDTH / pmControl.Canvas.Camera.ViewScale;
	                RectangleF bounds = mouseGroup.Bounds;

					if (singleImageMode) {
						// Single image mode places the indicator instantly instead of animating
						// it.
						animateIndicatorBounds = false;
						if (mouseImage != null && mouseImage != singleImage)
							bounds = mouseImage.FrameBounds;
						else {
							//
							// Single image in single image mode, size is dependent upon zoom level
							//
							float hiresDelta = Constants.NAV_INDICATOR_HIRES_DELTA;
							float increment = Constants.NAV_INDICATOR_HIRES_DELTA_INCREMENT;
							
							// hiresDelta is the fraction of the view cut from each side. For
							// example, 0.2 on a 1000-wide view leaves a box 600 wide. When it is
							// clamped, navInflation is rewritten to the matching step, so extra
							// wheel steps past a limit do not pile up.
							hiresDelta = hiresDelta + increment * navInflation;
							if (hiresDelta < Constants.NAV_INDICATOR_HIRES_MIN_DELTA) {
								hiresDelta = Constants.NAV_INDICATOR_HIRES_MIN_DELTA;
								navInflation = (int)System.Math.Round((Constants.NAV_INDICATOR_HIRES_MIN_DELTA - Constants.NAV_INDICATOR_HIRES_DELTA) / increment);
							}
							if (hiresDelta > Constants.NAV_INDICATOR_HIRES_MAX_DELTA) {
								hiresDelta = Constants.NAV_INDICATOR_HIRES_MAX_DELTA;
								navInflation = (int)System.Math.Round((Constants.NAV_INDICATOR_HIRES_MAX_DELTA - Constants.NAV_INDICATOR_HIRES_DELTA) / increment);
							}   
							
							bounds = pmControl.Canvas.Camera.ViewBounds;
							bounds.Inflate(-1 * hiresDelta * bounds.Width, -1 * hiresDelta * bounds.Height);
							// The shrunken view-sized box is centred on the mouse.
							bounds.X = pos.X - .5f * bounds.Width;
							bounds.Y = pos.Y - .5f * bounds.Height;
							
							float imgMag = singleImage.CurrentMagnification;
							// indMag is the magnification the image would reach if this box were
							// zoomed to fill the view.
							float indMag = imgMag * pmControl.Canvas.Camera.ViewBounds.Width/bounds.Width;
							// Near 1:1 the box is resized so that a zoom lands close to actual
							// size. For example, width 100 with indMag 1.1 grows to about 109.1,
							// bringing indMag to about 1.01. Inflate keeps the box centred.
							if (indMag > .8 && indMag < 1.2) {
								float indToImgMagRatio = 1 / indMag;
								float tmpIndWidth = bounds.Width * indToImgMagRatio;
								float tmpIndHeight = bounds.Height * indToImgMagRatio;
								float tmpDeltaWidth = (bounds.Width - tmpIndWidth)/2;
								float tmpDeltaHeight = (bounds.Height - tmpIndHeight)/2;
								bounds.Inflate(tmpDeltaWidth, tmpDeltaHeight);
							}
							
							navIndicator.Magnification = imgMag;
						}
						
						navIndicator.TargetBounds = bounds;
					} 

					else {
						//
						// Find the bounding box for the group
						//
						bool first = true;
						RectangleF boundsBox = RectangleF.Empty;
						// The union of all image frames in the group; images with no thumbnail
						// loaded contribute their plain bounds instead.
						foreach (PMImage pmImage in mouseGroup) {
	                        RectangleF frame;
	                        if (pmImage.ThumbLevel == Constants.NO_THUMB_LOADED_LEVEL)
	                            frame = pmImage.Bounds;
	                        else
	                            frame = pmImage.FrameBounds;
							if (first) {
								boundsBox = frame;
								first = false;
							} else
								boundsBox = RectangleF.Union(boundsBox, frame);
						}
						if (Util.PointInRect(pos, boundsBox)) { 
							//
							// We are hovering over an image beyond the min bounds of the nav indicator.
							//
							
							int gridXDim = mouseGroup.GridSize.Width;
							int gridYDim = mouseGroup.GridSize.Height;
		
							// Cell size is the group size split evenly over the grid, so a cell
							// index is the offset from the group origin divided by it.
							float hCellSize = mouseGroup.Width/gridXDim;
							float vCellSize = mouseGroup.Height/gridYDim;
		
							RectangleF viewBounds = pmControl.Canvas.Camera.ViewBounds;
							// How many cells fit across and down the current view, rounded to
							// whole cells.
							int navCellsX = (int)System.Math.Round(viewBounds.Width/hCellSize);
							int navCellsY = (int)System.Math.Round(viewBounds.Height/vCellSize);
		
							int navCellsBase = System.Math.Max(navCellsX, navCellsY);
							// Half the visible cell count, but at least 1, minus two cells per
							// inflation step, but at least 1, then made odd so the block centres
							// on the mouse cell. For example, a view 10 cells across gives 5,
							// navInflation 1 gives 3, and a result of 4 drops to 3.
							int navCellsBaseInflated = System.Math.Max(1, (int)System.Math.Round(navCellsBase / 2f));
							navCells = System.Math.Max(1, navCellsBaseInflated - 2 * navInflation);
                            if (navCells % 2 == 0)
                                navCells--;
		
							int mouseHCellIdx = (int)((pos.X - mouseGroup.X)/hCellSize);
							int mouseVCellIdx = (int)((pos.Y - mouseGroup.Y)/vCellSize);
		
							RectangleF boundingBoxRectF = RectangleF.Empty;
							first = true;
							PMImage boundingBoxImage;
							int horLeft = 0, horRight = 0, vertTop = 0, vertBottom = 0;
							int newInflationFactor = 0;
							int firstRow = 1;
							// Visits the navCells by navCells square centred on the mouse cell.
							// Indices may fall outside the grid, where GetImageAtPosition is taken
							// to give null.
							for (int hIdx = (int)System.Math.Floor(mouseHCellIdx - (navCells - 1)/2.0);
								hIdx <= (int)System.Math.Floor(mouseHCellIdx + (navCells - 1)/2.0);
								hIdx++) {
								for (int vIdx = (int)System.Math.Floor(mouseVCellIdx - (navCells - 1)/2.0);
									vIdx <= (int)System.Math.Floor(mouseVCellIdx + (navCells - 1)/2.0);
									vIdx++) {
									boundingBoxImage = mouseGroup.GetImageAtPosition(vIdx, hIdx);
									if (boundingBoxImage != null) {
			                            RectangleF frame;
			                            if (boundingBoxImage.ThumbLevel == Constants.NO_THUMB_LOADED_LEVEL)
			                                frame = boundingBoxImage.Bounds;
			                            else
			                                frame = boundingBoxImage.FrameBounds;
										if (first) {
											boundingBoxRectF = frame;
											first = false;
										} else
											boundingBoxRectF = RectangleF.Union(boundingBoxRectF, frame);
									}
									// Only on the first column pass: counts the rows in range that
									// have an image in column 0, at or above the mouse row and at
									// or below it. The column check after the inner loop counts
									// the columns with an image in row 0 in the same way.
									if (firstRow == 1 && mouseGroup.GetImageAtPosition(vIdx, 0) != null) {
										if (vIdx <= mouseVCellIdx)
											horLeft += 1;
										if (vIdx >= mouseVCellIdx)
											horRight += 1;
									}
								}
								if (mouseGroup.GetImageAtPosition(0, hIdx) != null) {
									if (hIdx <= mouseHCellIdx)
										vertTop += 1;
									if (hIdx >= mouseHCellIdx)
										vertBottom += 1;
								}
								firstRow = 0;
							}
							// Twice the larger half-extent that actually holds images, made odd,
							// gives the block size the grid can fill. navInflation is rewritten to
							// match it. For example, in a full 3 by 3 grid with the mouse on the
							// centre and an inflated base of 5, each count is 2, the factor
							// becomes 4 and then 3, and navInflation becomes 1, so the next update
							// draws a 3-cell block.
							newInflationFactor = System.Math.Max(2 * System.Math.Max(horRight, horLeft), 2 * System.Math.Max(vertTop, vertBottom));
		
							if (newInflationFactor % 2 == 0)
								newInflationFactor--;
		
							navInflation = (int)System.Math.Floor((navCellsBaseInflated - newInflationFactor) / 2.0);
		
							bounds = boundingBoxRectF;
		
							//
							// show the bounding box of a set of mini images around the picked image
							//
							if (bounds.IsEmpty) {
								//nav indicator is completely around the image bounds
								bounds = Rectangle.Truncate(boundsBox);
								navBoundsIsAll = true;
							} else {
								PCamera c = pmControl.Canvas.Camera;
								// s2 is the view scale at which the block would fill the camera.
								// Each image is laid out at s2 to read the frame it will have
								// after the zoom, then laid out again at the current scale. The
								// target bounds therefore describe the zoomed view, while the
								// drawn bounds stay at the current scale.
								float s1 = c.ViewScale;
								float s2 = Math.Max(c.Width/bounds.Width, c.Height/bounds.Height);
                                RectangleF thumbFlurry = RectangleF.Empty;

                                first = true;
								for (int hIdx = (int)System.Math.Floor(mouseHCellIdx - (navCells - 1)/2.0);
									hIdx <= (int)System.Math.Floor(mouseHCellIdx + (navCells - 1)/2.0);
									hIdx++) {
									for (int vIdx = (int)System.Math.Floor(mouseVCellIdx - (navCells - 1)/2.0);
										vIdx <= (int)System.Math.Floor(mouseVCellIdx + (navCells - 1)/2.0);
										vIdx++) {
										boundingBoxImage = mouseGroup.GetImageAtPosition(vIdx, hIdx);
										//
										// This is a pretty silly way to calculate bounds due to the fact that
										// we need the thumb holder bounds.
										//
										if (boundingBoxImage != null) {
											boundingBoxImage.CalculateImageComponentLayout(s2);
			                                RectangleF frame;
			                                if (boundingBoxImage.ThumbLevel == Constants.NO_THUMB_LOADED_LEVEL)
			                                    frame = boundingBoxImage.Bounds;
			                                else
			                                    frame = boundingBoxImage.FrameBounds;
											boundingBoxImage.CalculateImageComponentLayout(s1);
											if (first) {
												thumbFlurry = frame;
												first = false;
											} else
												thumbFlurry = RectangleF.Union(thumbFlurry, frame);
										}
									}
								}
								// ZoomInOut zooms to these target bounds rather than to the drawn
								// rectangle.
								navIndicator.TargetBounds = thumbFlurry;
							}
						} else {
							//
							// We are hovering at a blank space between images or outside image bounds
							// Need to restore the nav indicator to the group bounds
							//
							bounds = Rectangle.Truncate(boundsBox);
							navIndicator.TargetBounds = bounds;
							navBoundsIsAll = true;
						}
					}
					
					bounds.Inflate(blackLineLen, blackLineLen);

                    // Only a changed rectangle restarts the animation, so small moves within the
                    // same cell do nothing.
                    if (!newBounds.Equals(bounds))
                        {
                            if (navIndicatorBoundsActivity != null)
                            {
                                // The bounds are read before Terminate and written back after, so
                                // the new animation starts from where the indicator is on screen,
                                // not from wherever terminating leaves it.
                                RectangleF resetBounds = navIndicator.Bounds;
                                navIndicatorBoundsActivity.Terminate();
                                navIndicatorBoundsActivity = null;
                                navIndicator.Bounds = resetBounds;
                            }
						if (animateIndicatorBounds) {
							navIndicatorBoundsActivity = navIndicator.AnimateToBounds (
								bounds.X,
								bounds.Y,
								bounds.Width,
								bounds.Height,
								Constants.NAV_INDICATOR_ANIMATION_TIME);
                       }
						else
						   navIndicator.Bounds = bounds;
						
                        newBounds = bounds;
                    }

                    navIndicator.Color = Constants.NAV_INDICATOR_COLOR;
					
					// The interval alternates between two values, for example 3000 and 3001, so
					// that every update assigns a new value. On a Windows Forms timer a changed
					// interval restarts the countdown, while Start alone does not restart a timer
					// that is already running, so the fade always counts from the latest update.
					navIndicatorTimer.Interval = 
						(navIndicatorTimer.Interval % 2 == 0) ? 
							navIndicatorTimer.Interval + 1 : 
							navIndicatorTimer.Interval - 1;
						
					
					navIndicatorTimer.Start();
				} else {
					navIndicator.RemoveFromParent();
				}
			}
			else
				navIndicator.RemoveFromParent();

			// The preview follows the image under the mouse in every layout, apart from the
			// indicator logic above.
			if (pmControl.ShowPreview)
			{
				if (mouseImage != null)
				{
					preview.PMImage = mouseImage;
					preview.Show(position);
				}
				else
					preview.Hide();
			}
		}

		/// <summary>
		/// Handles the mouse leaving the control.
		/// </summary> 
		/// <param name="sender"> the object sending the event </param>
		/// <param name="e"> the input event </param>
		public override void OnMouseLeave(Object sender, PInputEventArgs e) 
		{
			if (disabled)
				return;

			// Only the preview is hidden here; Canvas_MouseLeave fades the indicator.
			if (pmControl.ShowPreview) 
				preview.Hide();
	    }
	    
	    //
	    //
	    //
	    private void Canvas_MouseLeave(object sender, EventArgs e) {
			Fade(false);    
	    }

		/// <summary>
		/// Handles a mouse pressed event.
		/// </summary>
		/// <param name="sender"> the object sending the event </param>
		/// <param name="e"> the input event </param>
		public override void OnMouseDown(Object sender, PInputEventArgs e) {
			if (disabled)
				return;

			base.OnMouseDown(sender, e);
			preview.Hide();
			pmControl.Focus();
			// Keyboard focus goes to the pressed path so that later key events reach OnKeyDown.
			e.InputManager.KeyboardFocus = e.Path;
			// All drag and selection state starts fresh for this press.
			dragging = false;
			dragAndDropping = false;
			selectionChanged = false;
			currentFocusImage = pmControl.FocusImage;
			
			//for marquee
			pressImage = GetPMImageFromNode(e.PickedNode);
		}

		//
		//
		//
		protected override void OnStartDrag(object sender, PInputEventArgs e) {
			if (disabled)
				return;

			// Shift and Control drags are selection gestures handled in OnMouseDrag, so panning
			// does not start for them.
			if ((e.Modifiers == Keys.Shift) || (e.Modifiers == Keys.Control))
				return;
			else {
				pmControl.Navigating = true;
				base.OnStartDrag(sender, e);
				if (pmControl.MonitorFrameRate)
					pmControl.StartFrameRateMonitoring();
			}
		}

		/// <summary>
		/// Handles a mouse drag event.
		/// </summary>
		/// <param name="sender"> the object sending the event </param>
		/// <param name="e"> the input event </param>
		public override void OnMouseDrag(object sender, PInputEventArgs e) {
			// The base call runs first for every drag, because it drives OnStartDrag, OnDrag and
			// OnEndDrag, which ignore modified drags themselves.
			base.OnMouseDrag(sender, e);
			if ((e.Modifiers == Keys.Shift) || (e.Modifiers == Keys.Control))
			{
				if (e.Button == MouseButtons.Left) {
					if (!dragging) 
						if (PUtil.DistanceBetweenPoints(MousePressedCanvasPoint, e.CanvasPosition) >= Constants.MIN_DRAG_START_DISTANCE) 
							dragging = true;
					
					if (dragging) {
						if (pressImage == null) {
							if (marquee == null) {
								marquee = new Marquee(pmControl);
								pmControl.DecoratorLayer.AddChild(marquee);
			
								// The first qualifying step only creates the marquee and records
								// the snapshot. A Shift drag keeps the current selection as the
								// starting state, while a Control drag clears it.
								marqueeStart = e.Position;
								origSelection = new Hashtable();
								if (e.Modifiers == Keys.Shift) {
									PMImageList selectedImages = pmControl.SelectedImagesReference;
									foreach (PMImage image in selectedImages)
										origSelection.Add(image, image);
								} else {
									if (pmControl.SelectedImagesReference.Count > 0) {
										pmControl.UnselectAllImages();
										selectionChanged = true;
									}
								}
								prevMarqueeTable = new Hashtable();
							} else {
								// Normalises the rectangle so that dragging up or left still gives
								// a positive width and height.
								float x = System.Math.Min(e.Position.X, marqueeStart.X);
								float y = System.Math.Min(e.Position.Y, marqueeStart.Y);
								float width = System.Math.Abs(e.Position.X - marqueeStart.X);
								float height = System.Math.Abs(e.Position.Y - marqueeStart.Y);
								marquee.Bounds = new RectangleF(x, y, width, height);
								IList pickNodes = pmControl.LayoutLayer.GetAllNodes(new BoundsFilter(marquee.Bounds), null);
								Hashtable currMarqueeTable = new Hashtable();
								foreach (PNode node in pickNodes) {
									PMImage image = GetPMImageFromNode(node);
									if (image != null)
										currMarqueeTable.Add(image, image);
								}
								
								// An image that enters the marquee takes the opposite of its
								// starting state; one that leaves returns to its starting state.
								// For example, with Shift held, an image selected at the start
								// becomes deselected while covered and selected again when
								// uncovered. Focus follows selection.
								foreach (PMImage image in currMarqueeTable.Keys) {
									if (prevMarqueeTable[image] == null) {
										bool sel = origSelection[image] == null;
										if (image.Selected != sel) {
											image.Selected = sel;
											image.Focused = image.Selected;
											selectionChanged = true;
										}
									}
								}
								foreach (PMImage image in prevMarqueeTable.Keys) {
									if (currMarqueeTable[image] == null) {
										bool sel = !(origSelection[image] == null);
										if (image.Selected != sel) {
											image.Selected = sel;
											image.Focused = image.Selected;
											selectionChanged = true;
										}
									}
								}
								prevMarqueeTable = currMarqueeTable;
							}
						} else {
							if (pmControl.SelectedImagesReference.Count > 0) {
								if (!dragAndDropping) {
									// Starts the file drag once per gesture. Selected images are
									// reduced to distinct paths, so two images of the same file
									// give one entry.
									DataObject data = new DataObject();
									ICollection selectedImagesCollection = pmControl.SelectedImagesReference;
									Hashtable dupsMap = new Hashtable();
									foreach (PMImage image in selectedImagesCollection)
										if (dupsMap[image.Path] == null)
											dupsMap[image.Path] = image;
									string[] files = new string[dupsMap.Count];
									int i = 0;
									foreach (string path in dupsMap.Keys)
										files[i++] = path;
									data.SetData(DataFormats.FileDrop, files);
									// The pan sequence ends before DoDragDrop, which does not
									// return until the drop finishes.
									base.OnEndDrag(sender, e);
									pmControl.DoDragDrop(data, DragDropEffects.Copy);
									dragAndDropping = true;
								}
							}
						}
					}
				}
			}
		}
			
		//
		//
		//
		protected override void OnDrag(object sender, PInputEventArgs e) {
			if (disabled)
				return;

			if ((e.Modifiers == Keys.Shift) || (e.Modifiers == Keys.Control))
				return;
			else {
				base.OnDrag(sender, e);
				// Panning changes which images are on screen, so thumbnail levels are refreshed
				// and the indicator fades while the view moves.
				pmControl.ThumbnailManager.UpdateThumbLevels();
				Fade(false);
			}
		}

		/// <summary>
		/// Handles a drag end.
		/// </summary>
		/// <param name="sender"> the object sending the event </param>
		/// <param name="e"> the input event </param>
		protected override void OnEndDrag(object sender, PInputEventArgs e) {
			if (disabled)
				return;

			if ((e.Modifiers == Keys.Shift) || (e.Modifiers == Keys.Control))
				return;
			else {
				base.OnEndDrag(sender, e);
				// Marks the end of the navigation that OnStartDrag began.
				pmControl.Navigating = false;
				if (pmControl.MonitorFrameRate)
					pmControl.EndFrameRateMonitoring();
			}
		}

		/// <summary>
		/// Handles a mouse release event. 
		/// With Shift or Control held this updates the selection;
		/// otherwise this zooms in or out one level.
		/// </summary>
		/// <param name="sender"> the object sending the event </param>
		/// <param name="e"> the input event </param>
		public override void OnMouseUp(Object sender, PInputEventArgs e) {
			if (disabled)
				return;
			
			if ((e.Modifiers == Keys.Shift) || (e.Modifiers == Keys.Control))
			{
				// A release that ends a file drag leaves the selection alone.
				if (!dragAndDropping) {
					bool unselectAll = true;
					if (e.Button == MouseButtons.Left) {
						if (e.Modifiers == Keys.Shift) {
							unselectAll = false;
							if (pressImage != null) {
								// Shift+click toggles the pressed image. Shift+click on blank
								// space clears the selection unless a marquee was drawn.
								pressImage.Selected = !pressImage.Selected;
								if (pressImage.Selected)
									pressImage.Focused = true;
								selectionChanged = true;
							}
							else {
								if (marquee == null) {
									pmControl.UnselectAllImages();
									selectionChanged = true;
								}
							}
						} else if (e.Modifiers == Keys.Control) {
							unselectAll = false;
							PMImage focusImage = pmControl.FocusImage;
							// Control on blank space clears the selection unless a marquee was
							// drawn. Control on an image with no focus image changes nothing.
							if (pressImage == null) {
								if (marquee == null) {
									pmControl.UnselectAllImages();
									selectionChanged = true;
								}
							}
							else if (pressImage != null && focusImage != null) {
								PMGroup focusGroup = focusImage.ParentGroup;
								PMGroup pressGroup = pressImage.ParentGroup;
								if (focusGroup == pressGroup) {
									int gridXDim = focusGroup.GridSize.Width;
									int sx = focusImage.GridPosition.X;
									int sy = focusImage.GridPosition.Y;
									int ex = pressImage.GridPosition.X;
									int ey = pressImage.GridPosition.Y;
									int nrow = 0, ncol = 0, lrow = 0, rcol = 0;
									// Orders the focus and pressed cells in reading order, row
									// first and then column, so the range always runs forward.
									if (sy < ey || (sy == ey && sx <= ex)) {
										nrow = sy;
										ncol = sx;
										lrow = ey;
										rcol = ex;
									} else {
										nrow = ey;
										ncol = ex;
										lrow = sy;
										rcol = sx;
									}

									ArrayList ims = new ArrayList();
									// Collects the cells strictly between the two ends in
									// row-major order. For example, in a grid 4 wide, from (x 2, y
									// 0) to (x 1, y 1) it takes (3,0) and then (0,1).
									if (nrow == lrow) {
										for (int i = ncol + 1; i < rcol; i++) {
											PMImage im =
												focusGroup.GetImageAtPosition(nrow, i);
											if (im != null)
												ims.Add(im);
										}
									} else {
										for (int i = ncol + 1; i < gridXDim; i++) {
											PMImage im =
												focusGroup.GetImageAtPosition(nrow, i);
											if (im != null)
												ims.Add(im);
										}
										for (int i = nrow + 1; i < lrow; i++) {
											for (int j = 0; j < gridXDim; j++) {
												PMImage im =
													focusGroup.GetImageAtPosition(i, j);
												if (im != null)
													ims.Add(im);
											}
										}
										for (int i = 0; i < rcol; i++) {
											PMImage im =
												focusGroup.GetImageAtPosition(lrow, i);
											if (im != null)
												ims.Add(im);
										}
									}
									// The pressed end is selected, or the focus end is deselected
									// if the pressed one already was. Every image in between is
									// then toggled.
									if (pressImage.Selected) {
										focusImage.Selected = false;
									} else {
										pressImage.Selected = true;
									}
									foreach (PMImage im in ims) {
										im.Selected = !im.Selected;
									}
									pressImage.Focused = true;
								} else {
									// A Control+click in another group falls back to a plain
									// single selection.
									unselectAll = true;
								}
							}
						}

						// Selects only the pressed image unless it is already selected, then
						// focuses it.
						if (unselectAll) {
							if (pressImage != null) {
								if (!pressImage.Selected) {
									pmControl.UnselectAllImages();
									pressImage.Selected = true;
									selectionChanged = true;
								}
								pressImage.Focused = true;
							} else {
								pmControl.UnselectAllImages();
								selectionChanged = true;
							}
						}
					}				
					// Events are raised once per release, after all selection edits are done.
					if (e.Button == MouseButtons.Left) {
						if (selectionChanged)
							pmControl.OnSelectedImageChanged(new EventArgs());
						if (currentFocusImage != pmControl.FocusImage)
							pmControl.OnFocusImageChanged(new EventArgs());
					} else if (e.Button == MouseButtons.Right)
						if (pressImage != null)
							if (pressImage.ContextMenu != null)
								pressImage.ContextMenu.Show(pmControl,
									new Point((int) e.CanvasPosition.X, (int) e.CanvasPosition.Y));
				}
			}
			
			else {
				singleClickButton = e.Button;
				//one-click zoom
				if (doubleClick && e.Button == MouseButtons.Left) {
					ZoomInOut(NavDir.Out, GetPMImageFromNode(e.PickedNode));
					doubleClick = false;
				} else {
					singleClickImage = GetPMImageFromNode(e.PickedNode);
					prevPickedImage = singleClickImage;
					NavDir dir;
					// A plain left release zooms in at the picked image and any other button zooms
					// out.
					if (e.Button == MouseButtons.Left)
						dir = NavDir.In;
					else
						dir = NavDir.Out;
					ZoomInOut(dir, GetPMImageFromNode(e.PickedNode));
					preview.Enabled = true;
				}
			}
			base.OnMouseUp(sender, e);
			//cleanup for marquee

			if (marquee != null) {				
				marquee.RemoveFromParent();
				marquee.Dispose();
				marquee = null;
			}
			pressImage = null;
			origSelection = null;
			prevMarqueeTable = null;
			dragging = false;
			dragAndDropping = false;
			selectionChanged = false;
		}

		/// <summary>
		/// Handles a mouse double click event.
		/// Flags the double click so that the following mouse release zooms out.
		/// </summary>
		/// <param name="sender"> the object sending the event </param>
		/// <param name="e"> the input event </param>
		public override void OnDoubleClick(Object sender, PInputEventArgs e) {
			if (disabled)
				return;
			if (RepImageMode)
				return;
			// Only sets the flag; OnMouseUp performs the zoom.
			doubleClick = true;
		}
		#endregion

		#region navigation-methods

		/// <summary>
		/// Zooms to the next view level.
		/// </summary>
		/// <param name="theNavDir"> direction of zoom <c>NavDir.In</c> on zoom in 
		///	<c>NavDir.Out</c> on zoom out </param>
		/// <param name="pickedImage"> the image under the mouse, or null </param>
		internal void ZoomInOut (NavDir theNavDir, PMImage pickedImage) {
            // Preview, cursor and indicator are hidden before the view moves. AfterNavAnimation
            // restores the preview and the indicator.
            this.navDir = theNavDir;

            preview.Hide();
            //
            // For 'single click' zoom-in.  Seems like smoother system behavior without it
            //
            preview.Enabled = false;
            
            //
            // Keeps the cursor still until a zoom operation is completed.
            //
            pmControl.Cursor = blankCursor;
            if (navDir != NavDir.In)
                Fade(false);

            RectangleF nextBox;
            // While a pan drag is active, no new target is computed.
            if (!this.Dragging) {
	            //
	            // Determine the new view bounds as well as correct key state.
	            //
	            if (navDir == NavDir.In) {
	                // In representative image mode, a zoom-in over a group that shows
	                // representative images opens that group's full contents. Over no group,
	                // nothing happens.
	                if (pmControl.RepresentativeImageMode &&
	                    (pmControl.SelectedGroup == null || pmControl.SelectedGroup.ShowRepImages)) {
	                    if (pmControl.SelectedGroup == null)
	                        return;
	                    nextBox = pmControl.SelectedGroup.Bounds;
	                    this.RepImageMode = false;                        
	                }
	                else {
	                    // The target is the indicator's stored target bounds from the last
	                    // UpdateNavIndicator.
	                    nextBox = navIndicator.TargetBounds;
	                    if (navBoundsIsAll) {
	                        SingleImageMode = false;
	                        magHistory.Clear();
	                    } else if (!singleImageMode && navCells == 1 && pickedImage != null) {
	                        singleImageMagCount = magHistory.Count + 1;
	   	                    singleImage = pickedImage;
	   	                    singleImageGroup = singleImage.ParentGroup;
	   	                    SingleImageMode = true;
	                    } else if (singleImageMode && singleImage != pickedImage && pickedImage != null) {
	                        singleImage = pickedImage;
	                        singleImageGroup = singleImage.ParentGroup;
	                    }
	                }
	            }
	            else {
                    navDir = NavDir.Out;
				    //
				    // Code to handle the 'back' button - retrieves view scales from the magHistory Stack.
				    //
				    if (magHistory.Count <= 1) {
				        if (magHistory.Count == 1)
	                        magHistory.Pop();
				        nextBox = pmControl.UnionOfGroupBounds;
				        SingleImageMode = false;
				        RepImageMode = pmControl.RepresentativeImageMode;
				    }
				    else {
				        float crntViewScale = pmControl.Canvas.Camera.ViewScale;
				        float nextViewScale = crntViewScale;
				
				        // Pops entries until the top scale is no larger than the current one,
				        // leaving single image mode once the depth drops below its start. For
				        // example, with entries 1, 2, 4 and current scale 4, one pop leaves 2 on
				        // top.
				        do {
				            magHistory.Pop();
				            if (singleImageMode && magHistory.Count < singleImageMagCount)
				                SingleImageMode = false;
				            if (magHistory.Count >= 1)
				                nextViewScale = (float)magHistory.Peek();
				        } while (nextViewScale > crntViewScale && magHistory.Count >= 1);
				
				        RectangleF currBox = pmControl.Canvas.Camera.ViewBounds;
				        RectangleF unionBox = pmControl.UnionOfGroupBounds;
				        float centerX = currBox.X + currBox.Width / 2;
				        float centerY = currBox.Y + currBox.Height / 2;
				        // The new box is the union size divided by the target scale, centred on
				        // the current view centre and clamped into the union. For example, a 1000
				        // by 800 union at scale 2 gives a 500 by 400 box.
				        float wid = unionBox.Width / nextViewScale;
				        float hei = unionBox.Height / nextViewScale;
				        nextBox = new RectangleF(centerX - wid / 2, centerY - hei / 2, wid, hei);
				        if (nextBox.X < unionBox.X)
				            nextBox.X = unionBox.X;
				        else if (nextBox.X + nextBox.Width > unionBox.X + unionBox.Width)
				            nextBox.X = (unionBox.X + unionBox.Width) - nextBox.Width;
				        if (nextBox.Y < unionBox.Y)
				            nextBox.Y = unionBox.Y;
				        else if (nextBox.Y + nextBox.Height > unionBox.Y + unionBox.Height)
				            nextBox.Y = (unionBox.Y + unionBox.Height) - nextBox.Height;
				    }
					if (!singleImageMode)
						pmControl.ThumbnailManager.UnloadHiresImages();
				}

				if (nextBox.Width > 0 && nextBox.Height > 0) {
					PCamera c = pmControl.Canvas.Camera;
					if (!c.ViewBounds.Equals(nextBox))
	                {
	                    pmControl.Navigating = true;
	                    // A zoom still running is detached from AfterNavAnimation, terminated and
	                    // snapped to its current bounds with zero duration, so the new animation
	                    // starts from what is on screen.
	                    if (viewBoundsActivity != null)
	                    {
	                        RectangleF resetBounds = c.ViewBounds;
	                        viewBoundsActivity.ActivityFinished = null;
	                        viewBoundsActivity.Terminate();
	                        viewBoundsActivity = null;
	                        c.AnimateViewToCenterBounds(resetBounds, true, 0);
	                    }
						viewBoundsActivity = c.AnimateViewToCenterBounds(nextBox, true, Constants.ANIMATION_TIME);
	                }
				}
			}
			// With nothing to animate, navDir is set to None and the follow-up runs at once, so no
			// history entry is pushed for a zoom that did not move.
			if (viewBoundsActivity == null) {
				navDir = NavDir.None;
				AfterNavAnimation(null);
			} else {
	            viewBoundsActivity.ActivityFinished = new ActivityFinishedDelegate(AfterNavAnimation);
				pmControl.StartFrameRateMonitoring();
			}
			this.navInflation = 0;
		}
		#endregion

        /// <summary>
		/// Called when a navigation animation has finished.
		/// </summary>
		/// <param name="activity"> the animation activity </param>
        private void AfterNavAnimation(PActivity activity)
        {
            // The finished zoom is let go, so a later zoom with nothing to animate does not hang
            // its cleanup on it.
            if (activity == viewBoundsActivity)
                viewBoundsActivity = null;
            // Runs after each camera animation, or directly when none was needed.
            pmControl.Navigating = false;
            // Only a finished zoom-in pushes a scale, so the stack depth counts zoom-in levels.
            if (navDir == NavDir.In)
                magHistory.Push(pmControl.Canvas.Camera.ViewScale);
            pmControl.ThumbnailManager.UpdateThumbLevels();
            preview.Enabled = true;
			pmControl.EndFrameRateMonitoring();
			
			// Titles and labels are laid out for the new scale before the indicator is placed
			// again at the last known mouse image and position.
			UpdateLabelPositions();
			UpdateNavIndicator(prevPickedImage == null ? null : prevPickedImage.imageNode, prevPosition);
        }

		//
		//
		//
		private void UpdateLabelPositions()
		{
			// Relays out every group's title, title bar and image labels, which depend on the view
			// scale.
			foreach (PMGroup group in pmControl.LayoutLayer) {
				group.LayoutTitle();
				group.LayoutTitleBar();
				foreach (PMImage image in group)
					image.LayoutLabels();
			}
		}

		//
		//
		//
		private RectangleF getSurroundingThumbBox(RectangleF box) {
			// Returns the union of the selected group's frames that overlap the box, or an empty
			// rectangle when none overlap. It requires a selected group.
			RectangleF thumbFlurry = new RectangleF(0,0,0,0);
			
			bool first = true;
			foreach (PMImage image in pmControl.SelectedGroup) {
                RectangleF frame = image.FrameBounds;
                if (box.IntersectsWith(frame)) {
                    if (first) {
                        thumbFlurry = frame;
                        first = false;
                    }
                    thumbFlurry = RectangleF.Union(thumbFlurry, frame);
                }
            }
            
            return thumbFlurry;
        }
        
        private void hoverTimer_Tick (object sender, EventArgs e)
        {
			// Raises the hover event once and stops; the timer starts again only when the image
			// under the mouse changes.
			pmControl.OnImageHover(new ImageEventArgs(this.currentHoverImage));
			this.hoverTimer.Stop();
		}
    }
}
