/*
 * Shows the current photo (Globals.CurrentPhotoImage) in a borderless maximised form, and lets the
 * user zoom, navigate, rotate, mark and delete it. Initialize fits the image to the primary screen
 * and stores the drawing rectangle in imgX, imgY, imgW and imgH. ResizePicture rescales that
 * rectangle and Paint draws from it. Navigation, rotation and deletion go through
 * Globals.MainWindow, and each is usually followed by Initialize to refit whatever image is
 * current afterwards. In slideshow mode the context menu is removed and only Escape and the arrow,
 * Backspace and Space keys act. A timer swaps the pointer for an embedded cursor after the mouse
 * has been idle.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;


namespace NeoPhotoMesaView
{
	/// <summary>
	/// Full screen photo viewer.
	/// </summary>
	public partial class FrmPhoto : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBoxMain;
		private System.ComponentModel.IContainer components;
		
		private bool Drag = false;
		/// <summary>
		/// Position of the screen centre within the image, as a fraction of image width and height;
		/// ResizePicture uses it to keep that point fixed while zooming.
		/// </summary>
		private double centerX;
		private double centerY;
		/// <summary>
		/// Drawing rectangle in picture-box coordinates, derived from the primary screen's bounds
		/// and shared by Initialize, ResizePicture and Paint.
		/// </summary>
		private int imgX;
		private int imgY;
		private int imgW;
		private int imgH;
		private System.Windows.Forms.ContextMenu contextMenuPhoto;
		private System.Windows.Forms.MenuItem menuItemPMImageDelete;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItemNextPhoto;
		private System.Windows.Forms.MenuItem menuItemPreviousPhoto;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemRotateLeft;
		private System.Windows.Forms.MenuItem menuItemRotateRight;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItemFavorite;
		private System.Windows.Forms.MenuItem menuItemHidden;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItemClose;
		private System.Drawing.Point DragStart;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItemLocateOnDisk;
		private System.Windows.Forms.MenuItem menuItemOpenFile;
		private System.Windows.Forms.Cursor photocursor;
		private System.Windows.Forms.Timer timerHideCursor;
		/// <summary>
		/// Number of consecutive timer ticks with the pointer unmoved since PrevPos was recorded.
		/// </summary>
		private int count = 0;
		private System.Drawing.Point PrevPos;
        private bool slideshow;
		
		/// <summary>
		/// Set true when the Hidden menu item marks the photo; Initialize resets it for each newly
		/// shown photo.
		/// </summary>
		public bool HiddenPhoto = false;
		

		#region Initialization
		public FrmPhoto()
		{
			InitializeComponent();			
			// Cursor loaded from an embedded resource; timerHideCursor_Tick switches the picture
			// box to it after the pointer has been idle.
			photocursor = new System.Windows.Forms.Cursor(GetType().Module.Assembly.GetManifestResourceStream("NeoPhotoMesaView.Resources.blank-cursor.cur"));				
			
		}
		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Called after every change of the current photo. If Globals.CurrentPhotoImage is null,
		/// the previous rectangle is left as it was.
		/// </summary>
		public void Initialize(bool slideshow)
		{
			double screenAspect;
			double photoAspect;
			double aspectRatio;

			HiddenPhoto = false;
			this.slideshow = slideshow;
			// With no context menu in slideshow mode, the menu shortcuts and actions are not
			// offered.
			if (this.slideshow)
			{
				pictureBoxMain.ContextMenu = null;
			}
			else
			{
				pictureBoxMain.ContextMenu = contextMenuPhoto;
			}
			if (Globals.CurrentPhotoImage != null) 
			{
			
				// The image is scaled down only when it exceeds the screen in some dimension; it
				// is never scaled up here.
				if (Screen.PrimaryScreen.Bounds.Height < Globals.CurrentPhotoImage.Height || Screen.PrimaryScreen.Bounds.Width < Globals.CurrentPhotoImage.Width )
				{
					// A zero width yields 0 instead of a division; a 0 ratio falls into the
					// width-fitting branch, so the else branch never divides by a zero
					// photoAspect.
					if (Screen.PrimaryScreen.Bounds.Width > 0)
					{
						screenAspect = (double)Screen.PrimaryScreen.Bounds.Height / Screen.PrimaryScreen.Bounds.Width;
					}
					else
					{
						screenAspect = 0;
					}
					if (Globals.CurrentPhotoImage.Width > 0)
					{
						photoAspect = (double)Globals.CurrentPhotoImage.Height/Globals.CurrentPhotoImage.Width;
					}
					else
					{
						photoAspect = 0;
					}
					if (screenAspect>0)
					{
						aspectRatio = photoAspect/screenAspect;
					}
					else 
					{
						aspectRatio = 0;
					}

					// screenAspect holds screen height/width and photoAspect holds photo height/width. A
					// ratio below 1 means the photo is wider in shape than the screen, so the
					// width fills the screen. Example: on a 1920x1080 screen, 0.5625, with a
					// 4000x3000 photo, 0.75, the ratio is 1.333. That takes the else branch:
					// imgH=1080, imgW=1080/0.75=1440, imgX=(1920-1440)/2=240, imgY=0.
					if (aspectRatio < 1)
					{
						imgW = Screen.PrimaryScreen.Bounds.Width ;
						imgH = (int) ( Screen.PrimaryScreen.Bounds.Width *photoAspect );
						// Always 0 here, because imgW equals the screen width. Example: a
						// 6000x2000 photo on 1920x1080 gives imgW=1920, imgH=640, imgY=220.
						imgX = (Screen.PrimaryScreen.Bounds.Width - imgW)/2;
						imgY = (Screen.PrimaryScreen.Bounds.Height - imgH)/2;
						pictureBoxMain.Invalidate();
					}
					else 
					{
						imgH = Screen.PrimaryScreen.Bounds.Height;
						imgW = (int) (imgH/photoAspect);
						imgX = (Screen.PrimaryScreen.Bounds.Width - imgW)/2;
						imgY = (Screen.PrimaryScreen.Bounds.Height - imgH)/2;
						pictureBoxMain.Invalidate();
					}
				}
				else
				{
					// BorderSize is added to both sides and Paint draws the image at imgW x imgH,
					// so the image itself is stretched by that many pixels.
					imgW = Globals.CurrentPhotoImage.Width + Globals.BorderSize ;
					imgH = Globals.CurrentPhotoImage.Height + Globals.BorderSize;
					imgX = (Screen.PrimaryScreen.Bounds.Width - imgW)/2;
					imgY = (Screen.PrimaryScreen.Bounds.Height - imgH)/2;
					pictureBoxMain.Invalidate();
				}
			}
		}
		
		#endregion Initialization

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pictureBoxMain = new System.Windows.Forms.PictureBox();
			this.contextMenuPhoto = new System.Windows.Forms.ContextMenu();
			this.menuItemPMImageDelete = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menuItemNextPhoto = new System.Windows.Forms.MenuItem();
			this.menuItemPreviousPhoto = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemRotateLeft = new System.Windows.Forms.MenuItem();
			this.menuItemRotateRight = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuItemFavorite = new System.Windows.Forms.MenuItem();
			this.menuItemHidden = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemLocateOnDisk = new System.Windows.Forms.MenuItem();
			this.menuItemOpenFile = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemClose = new System.Windows.Forms.MenuItem();
			this.timerHideCursor = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// pictureBoxMain
			// 
			this.pictureBoxMain.BackColor = System.Drawing.SystemColors.HighlightText;
			this.pictureBoxMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxMain.ContextMenu = this.contextMenuPhoto;
			this.pictureBoxMain.Cursor = System.Windows.Forms.Cursors.Default;
			this.pictureBoxMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxMain.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxMain.Name = "pictureBoxMain";
			this.pictureBoxMain.Size = new System.Drawing.Size(584, 480);
			this.pictureBoxMain.TabIndex = 0;
			this.pictureBoxMain.TabStop = false;
			this.pictureBoxMain.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxMain_Paint);
			this.pictureBoxMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxMain_MouseUp);
			this.pictureBoxMain.DoubleClick += new System.EventHandler(this.pictureBoxMain_DoubleClick);
			this.pictureBoxMain.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxMain_MouseMove);
			this.pictureBoxMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxMain_MouseDown);
			// 
			// contextMenuPhoto
			// 
			this.contextMenuPhoto.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemPMImageDelete,
																							 this.menuItem16,
																							 this.menuItemNextPhoto,
																							 this.menuItemPreviousPhoto,
																							 this.menuItem1,
																							 this.menuItemRotateLeft,
																							 this.menuItemRotateRight,
																							 this.menuItem13,
																							 this.menuItemFavorite,
																							 this.menuItemHidden,
																							 this.menuItem2,
																							 this.menuItemLocateOnDisk,
																							 this.menuItemOpenFile,
																							 this.menuItem6,
																							 this.menuItemClose});
			this.contextMenuPhoto.Popup += new System.EventHandler(this.contextMenuPhoto_Popup);
			// 
			// menuItemPMImageDelete
			// 
			this.menuItemPMImageDelete.Index = 0;
			this.menuItemPMImageDelete.Text = "&Delete Photo";
			this.menuItemPMImageDelete.Visible = false;
			this.menuItemPMImageDelete.Click += new System.EventHandler(this.menuItemPMImageDelete_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 1;
			this.menuItem16.Text = "-";
			this.menuItem16.Visible = false;
			// 
			// menuItemNextPhoto
			// 
			this.menuItemNextPhoto.Index = 2;
			this.menuItemNextPhoto.Text = "&Next Photo";
			this.menuItemNextPhoto.Click += new System.EventHandler(this.menuItemNextPhoto_Click);
			// 
			// menuItemPreviousPhoto
			// 
			this.menuItemPreviousPhoto.Index = 3;
			this.menuItemPreviousPhoto.Text = "&Previous Photo";
			this.menuItemPreviousPhoto.Click += new System.EventHandler(this.menuItemPreviousPhoto_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 4;
			this.menuItem1.Text = "-";
			// 
			// menuItemRotateLeft
			// 
			this.menuItemRotateLeft.Index = 5;
			this.menuItemRotateLeft.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
			this.menuItemRotateLeft.Text = "Rotate &Left";
			this.menuItemRotateLeft.Click += new System.EventHandler(this.menuItemRotateLeft_Click);
			// 
			// menuItemRotateRight
			// 
			this.menuItemRotateRight.Index = 6;
			this.menuItemRotateRight.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
			this.menuItemRotateRight.Text = "Rotate &Right";
			this.menuItemRotateRight.Click += new System.EventHandler(this.menuItemRotateRight_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 7;
			this.menuItem13.Text = "-";
			// 
			// menuItemFavorite
			// 
			this.menuItemFavorite.Index = 8;
			this.menuItemFavorite.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.menuItemFavorite.Text = "&Favorite";
			this.menuItemFavorite.Click += new System.EventHandler(this.menuItemFavorite_Click);
			// 
			// menuItemHidden
			// 
			this.menuItemHidden.Index = 9;
			this.menuItemHidden.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
			this.menuItemHidden.Text = "&Hidden";
			this.menuItemHidden.Click += new System.EventHandler(this.menuItemHidden_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 10;
			this.menuItem2.Text = "-";
			// 
			// menuItemLocateOnDisk
			// 
			this.menuItemLocateOnDisk.Index = 11;
			this.menuItemLocateOnDisk.Text = "Locate on &Disk";
			this.menuItemLocateOnDisk.Click += new System.EventHandler(this.menuItemLocateOnDisk_Click);
			// 
			// menuItemOpenFile
			// 
			this.menuItemOpenFile.Index = 12;
			this.menuItemOpenFile.Text = "&Open File";
			this.menuItemOpenFile.Click += new System.EventHandler(this.menuItemOpenFile_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 13;
			this.menuItem6.Text = "-";
			// 
			// menuItemClose
			// 
			this.menuItemClose.Index = 14;
			this.menuItemClose.Text = "&Close Photo Viewer";
			this.menuItemClose.Click += new System.EventHandler(this.menuItemClose_Click);
			// 
			// timerHideCursor
			// 
			this.timerHideCursor.Interval = 1000;
			this.timerHideCursor.Tick += new System.EventHandler(this.timerHideCursor_Tick);
			// 
			// FrmPhoto
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(584, 480);
			this.Controls.Add(this.pictureBoxMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FrmPhoto";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "frmPhoto";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmPhoto_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmPhoto_Closing);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.frmPhoto_MouseWheel);
			this.Activated += new System.EventHandler(this.FrmPhoto_Activated);
			this.Deactivate += new System.EventHandler(this.FrmPhoto_Deactivate);
			this.ResumeLayout(false);

		}
	#endregion

		#region Controls Events

		private void frmPhoto_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Captured at entry and passed to ShowNextPhoto as the starting point.
			NeoPhotoMesaModel.PhotoInfo currentPhoto = Globals.CurrentPhoto;

			if (e.KeyCode == Keys.Escape)    // exits the image viewer window.
			{
				this.Close();
                return;
			}
			if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Back)   // moves to previous image
			{
				// Slideshow mode steps through the selection; otherwise it steps from the current
				// photo. A true argument means backwards.
				if (slideshow)
				{
					Globals.MainWindow.ShowNextSelectedPhoto(true);
				}
				else
				{
					Globals.MainWindow.ShowNextPhoto(currentPhoto, true);
				}
			
				// Refits whatever image is current after the navigation call.
				Initialize( slideshow);
                return;
			}
			if ( e.KeyCode == Keys.Right || e.KeyCode == Keys.Space)   // moves to next image
			{
				if (slideshow)
				{
					Globals.MainWindow.ShowNextSelectedPhoto(false);
				}
				else
				{
					Globals.MainWindow.ShowNextPhoto(currentPhoto, false);
				}

				Initialize( slideshow);
                return;
			}
			if (!slideshow && e.KeyCode == Keys.Enter)
			{
				Initialize( slideshow);
				return;		
			}
			// The factors are not inverses: one step in and one step out leaves 1.2 x 0.8 = 96% of
			// the width.
			if (!slideshow && (e.KeyCode == Keys.Oemplus || e.KeyCode == Keys.PageUp))
			{
				ResizePicture(1.2);
				return;
			}
			if (!slideshow && (e.KeyCode == Keys.OemMinus || e.KeyCode == Keys.PageDown))
			{
				ResizePicture(.8);
				return;
			}
			// 90 degrees turns right and 270 turns left; Initialize then refits the rotated
			// image's new dimensions.
			if (!slideshow && e.KeyCode == Keys.R && e.Modifiers == Keys.Control)
			{
				if (Globals.CurrentPhoto != null)
				{
					Globals.MainWindow.RotatePhotos(Globals.MainWindow.FindPMImage(Globals.CurrentPhoto.Path), 90);
				}
				Initialize(slideshow);
				return;
			}
			if (!slideshow && e.KeyCode == Keys.L && e.Modifiers == Keys.Control)
			{
				if (Globals.CurrentPhoto != null)
				{
					Globals.MainWindow.RotatePhotos(Globals.MainWindow.FindPMImage(Globals.CurrentPhoto.Path), 270);
				}
				Initialize( slideshow);
				return;
			}
			// Toggles only between Favorite and Normal; a Hidden photo becomes Favorite. Only a
			// repaint follows, to add or remove the star.
			if (!slideshow && e.KeyCode == Keys.F && e.Modifiers == Keys.Control)
			{
				if (Globals.CurrentPhoto != null)
				{
					if (Globals.CurrentPhoto.PhotoMark == (int)Globals.PhotoMark.Favorite)
					{
						Globals.CurrentPhoto.PhotoMark = (int)Globals.PhotoMark.Normal;
					}
					else
					{
						Globals.CurrentPhoto.PhotoMark = (int)Globals.PhotoMark.Favorite;
					}
					this.pictureBoxMain.Invalidate();
				}
			}
			else if (!slideshow && e.KeyCode == Keys.H && e.Modifiers == Keys.Control)
			{
				if (Globals.CurrentPhoto != null)
				{
					if (Globals.CurrentPhoto.PhotoMark == (int)Globals.PhotoMark.Hidden)
					{
						Globals.CurrentPhoto.PhotoMark = (int)Globals.PhotoMark.Normal;
					}
					else
					{
						Globals.CurrentPhoto.PhotoMark = (int)Globals.PhotoMark.Hidden;
					}
					this.pictureBoxMain.Invalidate();
				}
			}
			
		}

		private void frmPhoto_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (timerHideCursor.Enabled)
			{
				timerHideCursor.Enabled = false;
			}
			// Stops the main window's slideshow timer whenever the viewer closes, in either mode.
			Globals.MainWindow.EnableTimerSlideShow(false);
		}

	#region Resizing and Redrawing of the image
		/// <summary>
		/// Scales the width by delta and derives the height from the image's aspect ratio, keeping
		/// the image point under the screen centre fixed.
		/// </summary>
		private void ResizePicture(double delta)
		{
			double factor;
			int newValue;

			factor = (Globals.CurrentPhotoImage !=  null)? (double) Globals.CurrentPhotoImage.Height/ Globals.CurrentPhotoImage.Width : 0;

			newValue = imgW;

			// Resyncs imgH to the true aspect ratio before centerY is measured, because
			// Initialize's unscaled branch adds BorderSize to both sides.
			imgH = (int) (newValue * factor);
			newValue = (int) (newValue * delta);
				// The width never drops below 100 pixels; the height follows, so a 4:3 photo
				// bottoms out at 100x75.
				if (newValue < 100) 
			{
				newValue = 100 ;
			}
			int tmpCenterX = Screen.PrimaryScreen.Bounds.Width /2 - imgX;
			int tmpCenterY = Screen.PrimaryScreen.Bounds.Height /2 - imgY;
			
			centerX = (double) tmpCenterX/imgW;
			centerY = (double) tmpCenterY/imgH;
			int newW = newValue;
			int newH = (int) (newValue * factor);

			// Example on 1920x1080 with rect (240,0,1440,1080) and delta 1.2: centre fractions
			// 0.5/0.5, new size 1728x1296, origin 960-864=96 and 540-648=-108.
			tmpCenterX = (int) (Screen.PrimaryScreen.Bounds.Width/2 - newW * centerX);
			tmpCenterY = (int) (Screen.PrimaryScreen.Bounds.Height/2 - newH * centerY);
			imgX = tmpCenterX;
			imgY = tmpCenterY;
			imgW = newW;
			imgH = newH;

			this.pictureBoxMain.Invalidate();
		}
		
		private void frmPhoto_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Globals.CurrentPhotoImage != null)
			{
				// One wheel notch (Delta 120) gives 1.24 and one notch back gives 0.76. The
				// handler is attached to the form, not the picture box.
				double delta = (1 + e.Delta/500.0);
				ResizePicture(delta);
			}
		}

		private void pictureBoxMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			
			System.Drawing.Graphics g = e.Graphics;
			g.Clear(pictureBoxMain.BackColor);

			if (Globals.CurrentPhotoImage != null)
			{
				// The 1-pixel frame runs from imgX-2 to imgX+imgW+1, leaving a one-pixel gap
				// around the image on each side.
				g.DrawRectangle(Pens.Black, imgX-2, imgY-2, imgW+3, imgH+3);
				g.DrawImage(Globals.CurrentPhotoImage, imgX, imgY, imgW, imgH);
				if ( Globals.CurrentPhoto!= null && Globals.CurrentPhoto.PhotoMark == (int) Globals.PhotoMark.Favorite)
				{
					// The star is read from resources and disposed on each paint, then drawn at
					// the left edge 32 pixels above the image's bottom.
					using (System.IO.Stream favoriteStream = GetType().Module.Assembly.GetManifestResourceStream("NeoPhotoMesaView.Resources.favorite-star.gif"))
					using (System.Drawing.Bitmap favoriteImage = new System.Drawing.Bitmap(favoriteStream))
					{
						g.DrawImage(favoriteImage, imgX,imgY + (imgH - 32));
					}
				}
			}
		}
		#endregion Resizing and Redrawing of the image
		private void pictureBoxMain_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Drag)
			{
				Drag = false;
			}
		}
		
		private void pictureBoxMain_DoubleClick(object sender, System.EventArgs e)
		{
			Initialize(slideshow);
		}

		#region Context Menu events

		/// <summary>
		/// Always uses ShowNextPhoto, because the context menu exists only outside slideshow mode.
		/// </summary>
		private void menuItemNextPhoto_Click(object sender, System.EventArgs e)
		{
			NeoPhotoMesaModel.PhotoInfo currentPhoto = Globals.CurrentPhoto;

			Globals.MainWindow.ShowNextPhoto(currentPhoto, false);
			Initialize(slideshow);
		}

		private void menuItemPreviousPhoto_Click(object sender, System.EventArgs e)
		{
			NeoPhotoMesaModel.PhotoInfo currentPhoto = Globals.CurrentPhoto;

			Globals.MainWindow.ShowNextPhoto(currentPhoto, true);
			Initialize( slideshow);
		}


		private void menuItemRotateLeft_Click(object sender, System.EventArgs e)
		{
			if (Globals.CurrentPhoto!= null)
			{
				Globals.MainWindow.RotatePhotos(Globals.MainWindow.FindPMImage(Globals.CurrentPhoto.Path), 270);
			}
			Initialize( slideshow);
		}

		private void menuItemRotateRight_Click(object sender, System.EventArgs e)
		{
			if (Globals.CurrentPhoto!= null)
			{
				Globals.MainWindow.RotatePhotos(Globals.MainWindow.FindPMImage(Globals.CurrentPhoto.Path), 90);
			}
			Initialize( slideshow);
		}
		

		private void menuItemPMImageDelete_Click(object sender, System.EventArgs e)
		{
			// The dialog is shown only when a current photo exists; deletion needs an explicit
			// Yes.
			if (Globals.CurrentPhoto != null &&  System.Windows.Forms.MessageBox.Show("Do you want to delete " + Globals.CurrentPhoto.Path +" from disk ?","Delete Photo From Disk ", System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				Globals.MainWindow.DeletePhotos(Globals.MainWindow.FindPMImage(Globals.CurrentPhoto.Path)); 
			}
		}

		private void menuItemClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItemFavorite_Click(object sender, System.EventArgs e)
		{
			// Popup has just synced Checked with PhotoMark, so this toggle flips relative to the
			// photo's actual mark.
			menuItemFavorite.Checked = !menuItemFavorite.Checked;
			if (menuItemFavorite.Checked )
			{
				Globals.CurrentPhoto.PhotoMark = (int) Globals.PhotoMark.Favorite;
			}
			else
			{
				Globals.CurrentPhoto.PhotoMark = (int) Globals.PhotoMark.Normal;

			}

			this.pictureBoxMain.Invalidate();

		}

		private void menuItemHidden_Click(object sender, System.EventArgs e)
		{
			// Unchecking does not clear HiddenPhoto; it stays true until the next Initialize.
			menuItemHidden.Checked = !menuItemHidden.Checked;
			if (menuItemHidden.Checked)
			{
				Globals.CurrentPhoto.PhotoMark = (int) Globals.PhotoMark.Hidden;
				HiddenPhoto = true;
			}
			else
			{
				Globals.CurrentPhoto.PhotoMark = (int) Globals.PhotoMark.Normal;
			}

			this.pictureBoxMain.Invalidate();

		}

		private void contextMenuPhoto_Popup(object sender, System.EventArgs e)
		{
			
			// Syncs the checkmarks with the current mark before the menu shows, so the Click
			// toggles start from the real state.
			CheckPhotoMark(Globals.CurrentPhoto.PhotoMark);
		}

		private void CheckPhotoMark(int photomark)
		{

			// Any mark other than these three leaves both checkmarks as they were.
			switch ((Globals.PhotoMark) photomark)
			{			
				case Globals.PhotoMark.Favorite :
					this.menuItemFavorite.Checked = true;
					this.menuItemHidden.Checked = false;
					return;
				case Globals.PhotoMark.Normal :
					this.menuItemFavorite.Checked = false;
					this.menuItemHidden.Checked = false;
					return;
				case Globals.PhotoMark.Hidden :
					this.menuItemFavorite.Checked = false;
					this.menuItemHidden.Checked = true;
					return;
				
			}
		}

		/// <summary>
		/// The idle-cursor timer runs only while this form is active; Deactivate stops it again.
		/// </summary>
		private void FrmPhoto_Activated(object sender, System.EventArgs e)
		{
			if (!this.timerHideCursor.Enabled)
			{
				this.timerHideCursor.Enabled = true;
			}
			this.pictureBoxMain.Cursor = System.Windows.Forms.Cursors.Hand;
		}

		private void menuItemOpenFile_Click(object sender, System.EventArgs e)
		{
			if (Globals.CurrentPhoto != null)
			{
				Globals.MainWindow.OpenImage(Globals.CurrentPhoto.Path);
			}
		}

		private void menuItemLocateOnDisk_Click(object sender, System.EventArgs e)
		{
			if (Globals.CurrentPhoto != null)
			{
				Globals.MainWindow.LocateOnDisk(Globals.CurrentPhoto.Path);
			}
		}
		#endregion Context Menu events

		private void timerHideCursor_Tick(object sender, System.EventArgs e)
		{
			System.Drawing.Point p;
			// Both this point and PrevPos go through the same conversion, so only the comparison
			// between them matters.
			p = pictureBoxMain.PointToScreen(System.Windows.Forms.Cursor.Position);
			if (p.X == PrevPos.X && p.Y == PrevPos.Y)
			{
				count++;
				// At the 1000 ms interval, the cursor switches on the fourth unchanged tick after
				// the reference tick, about four seconds without movement.
				if (count > 3)
				{
					pictureBoxMain.Cursor = photocursor;
				}
			}
			else 
			{
				// Any movement resets the idle count and restores the hand cursor.
				count = 0;
				if (pictureBoxMain.Cursor != Cursors.Hand)
				{
					pictureBoxMain.Cursor = Cursors.Hand;
				}
			}
			PrevPos = p;
								
		}

		private void FrmPhoto_Deactivate(object sender, System.EventArgs e)
		{
			if (this.timerHideCursor.Enabled)
			{
				this.timerHideCursor.Enabled = false;
			}
		}

		#endregion Controls Events
		
		
	}
}
