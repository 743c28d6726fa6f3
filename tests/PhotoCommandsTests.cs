/*
 * Runs the program's thumbnails panel through its menu items, buttons, key handlers and synthetic
 * mouse events, then checks the model (Library.photoList and Globals) and the thumbnails it shows.
 * Each test gets a fresh harness with five generated photos, three under photos/A and two under
 * photos/B. The test body runs inside h.Run, while h.Answer handles any dialog the program opens
 * and returns whether it took that form. The helpers reach non-public members by reflection: the
 * Piccolo canvas, an image's bounds, Control's On* handlers and the X11 key state table. Actions
 * are followed by Pump so queued UI work and camera animations finish before the asserts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Fenrofen.PhotoMesaControl;
using NeoPhotoMesaModel;
using NeoPhotoMesaView;
using UMD.HCIL.Piccolo;
using Xunit;

namespace NeoPhotoMesa.Tests
{
	/// <summary>
	/// The thumbnails panel and the photo commands in the running
	/// program: its menus, keys and mouse actions on photos in two folders (A: 3, B: 2).
	/// </summary>
	public class PhotoCommandsTests : IDisposable
	{
		readonly ProgramHarness h = new ProgramHarness();
		/// <summary>
		/// Paths in the order WritePhotos returns them; tests pick photos by index, and the preview
		/// test expects a[2] to be named photo2.jpg.
		/// </summary>
		readonly string[] a, b;

		public PhotoCommandsTests()
		{
			a = ProgramHarness.WritePhotos(Path.Combine(h.Documents, "photos", "A"), 3);
			b = ProgramHarness.WritePhotos(Path.Combine(h.Documents, "photos", "B"), 2);
			// The parent of both folders, so one run sees all five photos: Select All later counts
			// 5, and grouping by folder gives 2 groups.
			h.FolderToAdd = Path.Combine(h.Documents, "photos");
		}

		public void Dispose()
		{
			// xUnit makes a new instance for every test, so each test disposes its own harness and
			// starts from newly written files.
			h.Dispose();
		}

		PMControl pm { get { return h.Thumbnails; } }

		void Menu(string name)
		{
			((MenuItem)h[name]).PerformClick();
			// The pause lets the work queued by the click run before the caller asserts on it.
			ProgramHarness.Pump(300);
		}

		PMImage Image(string path)
		{
			// Only the first match is used; null means the path has no thumbnail, which tests use
			// to show that a photo left the view.
			foreach (PMImage image in h.Main.FindPMImage(path))
				return image;
			return null;
		}

		static PhotoInfo Photo(string path)
		{
			// After a deletion, a test asserts that this lookup gives null once the path is no
			// longer in the library.
			return Library.photoList[path];
		}

		PCanvas Canvas
		{
			// Canvas is a non-public property of PMControl, read by reflection on every call.
			get { return (PCanvas)typeof(PMControl).GetProperty("Canvas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pm, null); }
		}

		/// <summary>The middle of an image on the canvas, as the camera shows it now.</summary>
		Point Middle(PMImage image)
		{
			// ImageBounds is in view coordinates; ViewToLocal maps its centre through the camera's
			// current scale and offset into the canvas coordinates that the mouse handlers take,
			// so the point follows every zoom.
			RectangleF r = (RectangleF)typeof(PMImage).GetProperty("ImageBounds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(image, null);
			PointF p = Canvas.Camera.ViewToLocal(new PointF(r.X + r.Width / 2, r.Y + r.Height / 2));
			// Truncating to whole pixels moves the point by less than one pixel, which keeps it
			// inside the image.
			return new Point((int)p.X, (int)p.Y);
		}

		void Mouse(string method, MouseButtons button, Point p, int clicks)
		{
			// The protected overload taking MouseEventArgs is called directly on the canvas, so
			// the platform's input queue is skipped; the wheel delta is always 0.
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(MouseEventArgs) }, null)
				.Invoke(Canvas, new object[] { new MouseEventArgs(button, clicks, p.X, p.Y, 0) });
		}

		/// <summary>Moves onto the image (hover) and clicks it with button.</summary>
		void Click(PMImage image, MouseButtons button)
		{
			Point p = Middle(image);
			// The move comes first so the program sees the pointer over the image before the
			// press; a down and an up, each with one click, make a single click.
			Mouse("OnMouseMove", MouseButtons.None, p, 0);
			Mouse("OnMouseDown", button, p, 1);
			Mouse("OnMouseUp", button, p, 1);
			ProgramHarness.Pump(200);
		}

		void Hover(PMImage image)
		{
			// In these tests the thumbnail menu's commands, such as full screen, favorite and
			// rotate left, act on the photo hovered last, and this sets it without a click.
			Mouse("OnMouseMove", MouseButtons.None, Middle(image), 0);
			ProgramHarness.Pump(100);
		}

		/// <summary>Holds Shift for Control.ModifierKeys (Mono's X11 key table, VK_SHIFT 0x10).</summary>
		static void Shift(bool down)
		{
			// Reaches the X11 driver's static Keyboard object and its key_state_table, which is
			// indexed by virtual key code; this works only when that driver is the one loaded.
			Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
			object keyboard = x11.GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
			// The high bit marks the key as held and 0 releases it; the table is static, so a
			// Shift left down would reach later tests.
			keys[0x10] = down ? (byte)0x80 : (byte)0;
		}

		void ShiftClick(PMImage image)
		{
			Shift(true);
			// finally releases Shift even when the click throws.
			try { Click(image, MouseButtons.Left); }
			finally { Shift(false); }
		}

		/// <summary>Clicks the button of a dialog with that text.</summary>
		static void Press(Form f, string text)
		{
			// Only the form's direct child controls are searched, and mnemonic ampersands are
			// removed first so that a button reading &OK matches OK; every matching button is
			// clicked.
			foreach (Control c in f.Controls)
				if (c is Button && c.Text.Replace("&", "") == text)
					((Button)c).PerformClick();
		}

		int Count
		{
			// Counts thumbnails across all groups, while pm.Count counts the groups.
			get { return Globals.CountPMImage(pm); }
		}

		void GroupByFolder()
		{
			Menu("menuItemGroupThumbnailsByFolder");
			ProgramHarness.Pump(500);
			// Folders A and B give two groups; the tests that index pm[0] and pm[1] rely on this.
			Assert.Equal(2, pm.Count);
		}

		[Fact]
		public void AClickZoomsInTowardsThePhotoARightClickZoomsOutAndHomeShowsEverything()
		{
			h.Run(delegate
			{
				ProgramHarness.Pump(500);
				// The scale after startup is the home view that the Home button should return to.
				float home = Canvas.Camera.ViewScale;
				Click(Image(a[1]), MouseButtons.Left);
				ProgramHarness.Pump(1500);
				// The first click only has to zoom in by more than half again.
				Assert.True(Canvas.Camera.ViewScale > home * 1.5f);
				// A second click makes the photo fill the view: the program is told that its
				// full-size bitmap is shown.
				Click(Image(a[1]), MouseButtons.Left);
				// Polls up to 50 times at 100 ms, about five seconds, because the full-size bitmap
				// is reported later than the zoom; the Assert.Same below fails if it never
				// arrives.
				for (int i = 0; i < 50 && Globals.HiresPhoto != Photo(a[1]); i++)
					ProgramHarness.Pump(100);
				Assert.Same(Photo(a[1]), Globals.HiresPhoto);
				float zoomed = Canvas.Camera.ViewScale;
				// A right click on the same photo must zoom back out from the full view.
				Click(Image(a[1]), MouseButtons.Right);
				ProgramHarness.Pump(1500);
				Assert.True(Canvas.Camera.ViewScale < zoomed);
				((Button)h["btnHome"]).PerformClick();
				ProgramHarness.Pump(1500);
				// Compared to two decimal places, since the animated return can end slightly off
				// the starting scale.
				Assert.Equal(home, Canvas.Camera.ViewScale, 2);
			});
		}

		[Fact]
		public void ZoomScrollSwitchesToTheScrollLayoutWhosePlusButtonGrowsThumbnailsAndBackToRubberBandSelection()
		{
			h.Run(delegate
			{
				Menu("menuItemZoomMode");
				// The zoom mode item toggles: the first click gives the Column layout with its
				// slider enabled, and the second click, further down, gives TreeMap with the
				// slider disabled.
				Assert.Equal(PMControl.LayoutStyles.Column, pm.LayoutStyle);
				Assert.True(((TrackBar)h["trackBarCVSlider"]).Enabled);
				float magnification = pm.Magnification;
				((Button)h["btnCVZoomIn"]).PerformClick();
				Assert.True(pm.Magnification > magnification);
				// O zooms out to all the groups, which stay in the part of the panel on screen, also
				// after the photo panel was hidden and shown again.
				Menu("mnuPhotoPanel");
				Menu("mnuPhotoPanel");
				// The O key goes straight to the canvas's OnKeyDown.
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Canvas, new object[] { new KeyEventArgs(Keys.O) });
				ProgramHarness.Pump(1500);
				// The centre of b[1] must have a Y between 0 and the visible height, which is the
				// grandparent's height minus the top of the panel's parent.
				Assert.InRange(Middle(Image(b[1])).Y, 0, pm.Parent.Parent.Height - pm.Parent.Top);

				Menu("menuItemZoomMode");
				Assert.Equal(PMControl.LayoutStyles.TreeMap, pm.LayoutStyle);
				Assert.False(((TrackBar)h["trackBarCVSlider"]).Enabled);
				ProgramHarness.Pump(500);
				Click(Image(a[1]), MouseButtons.Left);
				// Back in the TreeMap layout, a plain left click on a photo selects it.
				Assert.True(Image(a[1]).Selected);
			});
		}

		[Fact]
		public void ShiftClickSelectsAndTheFocusedPhotoShowsInThePhotoPanelSelectAllAndUnselectAll()
		{
			h.Run(delegate
			{
				ShiftClick(Image(b[1]));
				Assert.True(Image(b[1]).Selected);
				// A Shift click also makes the photo the current one, which the photo panel shows.
				Assert.Same(Photo(b[1]), Globals.CurrentPhoto);
				// Shift and a right click on a photo open the thumbnail menu for that photo.
				int popups = 0;
				object hilited = null;
				ContextMenu menu = (ContextMenu)h["contextMenuPMImage"];
				// A Windows Forms timer, so its tick runs on the UI thread while the harness
				// pumps; started from Popup, it hides the menu 300 ms later through the non-public
				// Hide so the menu does not stay open.
				Timer close = new Timer();
				close.Interval = 300;
				close.Tick += delegate
				{
					close.Stop();
					typeof(ContextMenu).GetMethod("Hide", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, null);
				};
				// HilitedImage is read at popup time, since that is the photo the menu belongs to
				// then.
				menu.Popup += delegate { popups++; hilited = h["HilitedImage"]; close.Start(); };
				Shift(true);
				try { Click(Image(a[0]), MouseButtons.Right); }
				finally { Shift(false); }
				Assert.Equal(1, popups);
				Assert.Same(Image(a[0]), hilited);
				Menu("menuItemEditSelectAll");
				// All five photos, from both folders.
				Assert.Equal(5, pm.SelectedImages.Count);
				Menu("menuItemEditUnselectAll");
				Assert.Equal(0, pm.SelectedImages.Count);
			});
		}

		[Fact]
		public void HoveringAPhotoGivesItsPreviewTextWithFileNameAndResolution()
		{
			h.Run(delegate
			{
				NeoPhotoMesaState state = (NeoPhotoMesaState)h["windowstate"];
				// The preview options are set on the window state before the hover, so the text
				// the hover produces uses them: file name, CRLF, resolution, and no date.
				state.ThumbnailPreviewTextFileName = true;
				state.ThumbnailPreviewTextResolution = true;
				state.ThumbnailPreviewTextDate = false;
				PMImage image = Image(a[2]);
				Hover(image);
				Assert.Equal("photo2.jpg\r\n240 x 120", image.PreviewText);
			});
		}

		[Fact]
		public void FullScreenViewOpensTheHoveredPhotoAndEscapeClosesIt()
		{
			PhotoInfo shown = null;
			h.Answer = delegate(Form f)
			{
				// Only the photo window is taken; any other form returns false and is left to the
				// harness.
				if (f != Globals.dlgPhotoWindow)
					return false;
				// CurrentPhoto is read while the window is open, before Escape closes it, to learn
				// what the window showed.
				shown = Globals.CurrentPhoto;
				MethodInfo key = typeof(FrmPhoto).GetMethod("frmPhoto_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
				// The form's KeyDown handler gets Escape as if it were typed in the window; the
				// test then expects the window to be hidden.
				key.Invoke(f, new object[] { f, new KeyEventArgs(Keys.Escape) });
				return true;
			};
			h.Run(delegate
			{
				Hover(Image(a[2]));
				Menu("menuItemPMImageFullScreen");
				Assert.Same(Photo(a[2]), shown);
				Assert.False(Globals.dlgPhotoWindow.Visible);
			});
		}

		[Fact]
		public void SlideShowShowsTheSelectedPhotosOnTheTimerAndStopsAfterTheLast()
		{
			ArrayList shown = new ArrayList();
			int interval = Globals.SlideShowInterval;
			// The interval is a static global; it is shortened here and restored in finally so
			// that other tests see the old value.
			Globals.SlideShowInterval = 300;
			h.Answer = delegate(Form f)
			{
				// A photo is recorded only when it differs from the last one recorded, so a photo
				// passed to the handler several times in a row counts once.
				if (f == Globals.dlgPhotoWindow && (shown.Count == 0 || shown[shown.Count - 1] != Globals.CurrentPhoto))
					shown.Add(Globals.CurrentPhoto);
				return f == Globals.dlgPhotoWindow;
			};
			try
			{
				h.Run(delegate
				{
					ShiftClick(Image(a[0]));
					ShiftClick(Image(b[1]));
					Menu("menuItemSlideShow");
					// Exactly the two selected photos, in the order they were selected; the show
					// then ends with the window hidden and the timer stopped.
					Assert.Equal(new object[] { Photo(a[0]), Photo(b[1]) }, shown.ToArray());
					Assert.False(Globals.dlgPhotoWindow.Visible);
					Assert.False(((Timer)h["timerSlideShow"]).Enabled);
					((TextBox)h["txtSearch"]).Text = "zzzz";
					((Button)h["btnSearch"]).PerformClick();
					ProgramHarness.Pump(500);
					// After a search that the test expects to leave nothing to show, a second
					// slide show must add no photo and must leave the window and the timer off.
					Menu("menuItemSlideShow");
					Assert.Equal(2, shown.Count);
					Assert.False(Globals.dlgPhotoWindow.Visible);
					Assert.False(((Timer)h["timerSlideShow"]).Enabled);
				});
			}
			finally
			{
				Globals.SlideShowInterval = interval;
			}
		}

		[Fact]
		public void NextAndPreviousPhotoStepIntoTheNeighbouringGroup()
		{
			h.Run(delegate
			{
				GroupByFolder();
				PMGroup first = pm[0], second = pm[1];
				// Selects the last photo of the first group, so Next has to cross into the second
				// group.
				ShiftClick(first[first.Count - 1]);
				Menu("mnuNextPhoto");
				Assert.Same(second[0].Tag, Globals.CurrentPhoto);
				Menu("mnuPreviousPhoto");
				Assert.Same(first[first.Count - 1].Tag, Globals.CurrentPhoto);
				// When the first group holds three photos, three steps back from its last photo go
				// to index 1, then to index 0, and then wrap to the last photo of the other group.
				Menu("mnuPreviousPhoto");
				Menu("mnuPreviousPhoto");
				Menu("mnuPreviousPhoto");
				Assert.Same(second[second.Count - 1].Tag, Globals.CurrentPhoto);
			});
		}

		[Fact]
		public void RotateRightTurnsTheThumbnailAndTheLibraryKeepsTheAngle()
		{
			h.Run(delegate
			{
				ShiftClick(Image(a[2]));
				Menu("mnuRotateRight");
				// One right turn stores 90 degrees on the photo.
				Assert.Equal(90, Photo(a[2]).Angle);
				// The preview test reads a[2] as 240 x 120, so a thumbnail that is taller than it
				// is wide shows the turn.
				using (Image thumb = Image(a[2]).GetThumb(100))
					Assert.True(thumb.Height > thumb.Width);
				ProgramHarness.Pump(500);
				// After the pause, the image that the canvas node draws has turned too, not just
				// the thumbnail made on request.
				Image shown = (Image)ProgramHarness.Field(ProgramHarness.Field(Image(a[2]), "imageNode"), "image");
				Assert.True(shown.Height > shown.Width);
			});
			// The harness starts the program again, so the 90 read here was kept across a restart;
			// turning left from there returns to 0.
			h.Run(delegate
			{
				Assert.Equal(90, Photo(a[2]).Angle);
				Hover(Image(a[2]));
				Menu("menuItemPMImageRotateLeft");
				Assert.Equal(0, Photo(a[2]).Angle);
			});
		}

		[Fact]
		public void FavoriteShowsTheStarAndHiddenPhotosLeaveTheUnhiddenView()
		{
			h.Run(delegate
			{
				Hover(Image(a[0]));
				Menu("menuItemFavorite");
				Assert.Equal((int)Globals.PhotoMark.Favorite, Photo(a[0]).PhotoMark);
				Assert.True(Image(a[0]).Favorite);
				Hover(Image(b[0]));
				Menu("menuItemHidden");
				ProgramHarness.Pump(500);
				Assert.Equal((int)Globals.PhotoMark.Hidden, Photo(b[0]).PhotoMark);
				// The hidden photo loses its thumbnail, which leaves 4 of the 5.
				Assert.Null(Image(b[0]));
				Assert.Equal(4, Count);
			});
		}

		[Fact]
		public void SetDateTimeRegroupsThePhotoUnderItsNewYear()
		{
			DateTime date = new DateTime(2001, 5, 6, 7, 8, 9);
			h.Answer = delegate(Form f)
			{
				// Only the date dialog is answered, with the fixed date and OK; other forms go to
				// the harness.
				if (!(f is FrmDateTime))
					return false;
				((FrmDateTime)f).CreationDate = date;
				Press(f, "OK");
				return true;
			};
			h.Run(delegate
			{
				Menu("menuItemGroupThumbnailsByYear");
				ProgramHarness.Pump(500);
				// One year group at first, so the generated photos share a year; moving b[1] to
				// 2001 splits off a second group whose title holds that year.
				Assert.Equal(1, pm.Count);
				Hover(Image(b[1]));
				Menu("menuItemChangeDate");
				ProgramHarness.Pump(500);
				Assert.Equal(date, Photo(b[1]).CreationDate);
				Assert.Equal(2, pm.Count);
				Assert.Contains("2001", h.Main.FindGroup(Image(b[1])).Title);
			});
		}

		[Fact]
		public void CaptionsFromTheDialogAndThePhotoPanelBoxReachThePhotoAndItsThumbnail()
		{
			h.Answer = delegate(Form f)
			{
				if (!(f is FrmCaption))
					return false;
				((FrmCaption)f).Caption = "by the sea";
				Press(f, "OK");
				return true;
			};
			h.Run(delegate
			{
				Hover(Image(a[1]));
				Menu("menuItemPMImageCaption");
				Assert.Equal("by the sea", Photo(a[1]).Description);
				Assert.Equal("by the sea", Image(a[1]).Caption);

				ShiftClick(Image(a[0]));
				TextBox box = (TextBox)ProgramHarness.Field(h["photopanel"], "txtCaption");
				box.Text = "garden";
				// A key up in the photo panel's caption box makes the typed text reach the photo
				// and its thumbnail.
				typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.N) });
				Assert.Equal("garden", Photo(a[0]).Description);
				Assert.Equal("garden", Image(a[0]).Caption);

				// The thumbnail's caption box: Enter keeps the caption typed, and the box opened
				// again by a double click has the focus again.
				TextBox caption = (TextBox)h["txtThumbnailCaption"];
				MethodInfo doubleClick = typeof(PMImage).GetMethod("OnCaptionDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic);
				MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
				// Each pass double-clicks the caption of a[2], types a new text and presses Enter,
				// and the description must follow every time.
				foreach (string text in new string[] { "pier", "harbour" })
				{
					doubleClick.Invoke(Image(a[2]), new object[] { new PMImage.CaptionPositionEventArgs(10, 10, 100, 80) });
					ProgramHarness.Pump(100);
					Assert.True(caption.Focused);
					caption.Text = text;
					keyDown.Invoke(caption, new object[] { new KeyEventArgs(Keys.Enter) });
					ProgramHarness.Pump(100);
					Assert.Equal(text, Photo(a[2]).Description);
				}
				// A photo whose file is gone leaves an empty panel that says so, not the caption before.
				File.Delete(a[2]);
				// With the file deleted, selecting the photo clears the caption box and the
				// current photo, and the panel label names the path.
				ShiftClick(Image(a[2]));
				Assert.Equal("", box.Text);
				Assert.Null(Globals.CurrentPhoto);
				Assert.StartsWith("Photo: " + a[2] + " (", ((Control)ProgramHarness.Field(h["photopanel"], "lblPhotoPanel")).Text);
			});
		}

		[Fact]
		public void DeleteFromDiskCancelKeepsThePhotoAndOkDeletesItsFileAndThumbnail()
		{
			// The Answer delegate captures this variable, so changing it later makes the next
			// prompt press Delete instead of Cancel.
			string button = "Cancel";
			int asked = 0;
			h.Answer = delegate(Form f)
			{
				if (!(f is FrmDeletePhotos))
					return false;
				asked++;
				Press(f, button);
				return true;
			};
			h.Run(delegate
			{
				ShiftClick(Image(a[1]));
				Menu("menuItemEditDeletePhotosFromLibrary");
				Assert.Equal(1, asked);
				// Cancel keeps the file, the library entry and all five thumbnails.
				Assert.True(File.Exists(a[1]));
				Assert.Equal(5, Count);

				button = "Delete";
				// The Delete key goes to the main form's thumbnails KeyDown handler, which must
				// ask again (asked becomes 2) and then remove the file, the library entry and the
				// thumbnail.
				h.Main.GetType().GetMethod("pmControlThumbnails_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(h.Main, new object[] { pm, new KeyEventArgs(Keys.Delete) });
				Assert.Equal(2, asked);
				Assert.False(File.Exists(a[1]));
				Assert.Null(Photo(a[1]));
				Assert.Null(Image(a[1]));
				Assert.Equal(4, Count);
			});
		}

		[Fact]
		public void LocateOnDiskHandsTheFileToTheFileManagerStandIn()
		{
			string dir = Path.GetDirectoryName(typeof(PhotoCommandsTests).Assembly.Location);
			// Walks up from the folder of the test assembly until it finds one that holds
			// stubs/Desktop.
			while (!Directory.Exists(Path.Combine(dir, "stubs", "Desktop")))
				dir = Path.GetDirectoryName(dir);
			string path = Environment.GetEnvironmentVariable("PATH"), log = Path.Combine(h.Documents, "desktop.log");
			// Puts that folder first on PATH, joined with ":" as on Unix, so the program finds its
			// desktop command there; the log variable names the file the final assertion reads.
			Environment.SetEnvironmentVariable("PATH", Path.Combine(dir, "stubs", "Desktop") + ":" + path);
			Environment.SetEnvironmentVariable("PHOTOMESA_DESKTOP_LOG", log);
			try
			{
				h.Run(delegate
				{
					ShiftClick(Image(b[0]));
					Menu("menuItemEditLocateOnDIsk");
					ProgramHarness.Pump(1000);
				});
			}
			finally
			{
				// Both variables belong to the whole test process, so they are restored in
				// finally.
				Environment.SetEnvironmentVariable("PATH", path);
				Environment.SetEnvironmentVariable("PHOTOMESA_DESKTOP_LOG", null);
			}
			// The log is read after the program has closed and is trimmed of its line end; it must
			// hold the exact command line with the path of b[0].
			Assert.Equal("explorer.exe /e,/select," + b[0], File.ReadAllText(log).Trim());
		}

		[Fact]
		public void RefreshThumbnailsRemakesTheSelectedThumbnailFromTheFile()
		{
			h.Run(delegate
			{
				ShiftClick(Image(a[0]));
				using (Bitmap red = new Bitmap(160, 120))
				{
					using (Graphics g = Graphics.FromImage(red))
						g.Clear(Color.Red);
					// Overwrites a[0] on disk with a plain red JPEG, so only a remade thumbnail
					// can be red.
					red.Save(a[0], ImageFormat.Jpeg);
				}
				Menu("menuItemRefreshPhotos");
				using (Bitmap thumb = (Bitmap)Image(a[0]).GetThumb(100))
				{
					Color c = thumb.GetPixel(thumb.Width / 2, thumb.Height / 2);
					// JPEG compression shifts colours slightly, so red is checked with margins; on
					// failure the colour becomes the message.
					Assert.True(c.R > 200 && c.G < 60 && c.B < 60, c.ToString());
				}
			});
		}
	}
}
