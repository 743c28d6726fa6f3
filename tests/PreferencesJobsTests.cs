/*
 * Opens the preferences dialog, shows and hides panels, applies panel presets, flips Find/Annotate
 * and opens About, all from menu items of the running program, and asserts on controls, thumbnails
 * and the saved window state. Each test writes three photos into one folder and clears the static
 * model lists, so an earlier program start in the same process leaves nothing behind. Dialogs go
 * through OnDialog, which installs a one-shot Answer that activates the form and passes it to the
 * test's action; the menu click that opens the dialog must come after it. Some asserts run after
 * Run returns, on values captured inside or on the state written when the program closed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Fenrofen.PhotoMesaControl;
using NeoPhotoMesaModel;
using NeoPhotoMesaView;
using Xunit;

namespace NeoPhotoMesa.Tests
{
	/// <summary>
	/// Edit > Preferences, showing and hiding panels, panel presets, the
	/// Find/Annotate switch and Help > About, from their menu items in the running program.
	/// </summary>
	public class PreferencesJobsTests : IDisposable
	{
		readonly ProgramHarness program = new ProgramHarness();
		readonly string photos;

		public PreferencesJobsTests()
		{
			photos = Path.Combine(program.Documents, "photos");
			ProgramHarness.WritePhotos(photos, 3);
			program.FolderToAdd = photos;
			// The model's lists are static: the photos, people and categories of an earlier start
			// in this process go.
			Library.photoList.Clear();
			Library.personList.Clear();
			Library.categoryTree.Clear();
			// CurrentPhoto is static too, and a photo left over from an earlier start would not be
			// in the cleared list.
			Globals.CurrentPhoto = null;
		}

		public void Dispose()
		{
			program.Dispose();
		}

		/// <summary>
		/// F reads a named member of the running program through the harness indexer, and C casts
		/// that member to Control.
		/// </summary>
		object F(string name) { return program[name]; }
		Control C(string name) { return (Control)program[name]; }
		void Click(string menuItem) { ((MenuItem)program[menuItem]).PerformClick(); ProgramHarness.Pump(300); }
		static object F(object o, string name) { return ProgramHarness.Field(o, name); }
		/// <summary>
		/// Setting Checked raises the box's CheckedChanged event, as a user's tick would.
		/// </summary>
		static void Tick(Form f, string box, bool value) { ((CheckBox)F(f, box)).Checked = value; }
		static void Press(Form f, string button) { ((Button)F(f, button)).PerformClick(); }

		/// <summary>
		/// The next dialog of type T that the program opens is handed to act once. xvfb-run has no
		/// window manager, and only a window manager makes a shown window active: the dialog is
		/// activated here as one would, which raises its Activated event.
		/// </summary>
		void OnDialog<T>(Action<T> act) where T : Form
		{
			// done makes the handler one-shot: later dialogs of the same type, and forms of any
			// other type, return false and go to the harness.
			bool done = false;
			program.Answer = delegate(Form f)
			{
				if (done || !(f is T))
					return false;
				done = true;
				typeof(Form).GetMethod("OnActivated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { EventArgs.Empty });
				// act runs inside the handler while the dialog is shown, so its buttons are
				// pressed as a user would press them.
				act((T)f);
				return true;
			};
		}

		/// <summary>
		/// Gives widths and heights for assertion messages, so a failing panel step shows the
		/// layout it left.
		/// </summary>
		string Sizes() { return string.Format("coll {0} thumbs {1} photo {2}", C("panelCollectionsContainer").Width, C("panelThumbnailsContainer").Height, C("panelPhotoContainer").Height); }

		NeoPhotoMesaState State { get { return program.Main.GetNeoPhotoMesaState(); } }

		PMImage FirstImage { get { return program.Thumbnails[0][0]; } }

		static int Bullets(PMImage image)
		{
			ArrayList bullets = (ArrayList)F(image, "bullets");
			// A missing bullets list counts as 0.
			return bullets == null ? 0 : bullets.Count;
		}

		static int Labels(PMImage image)
		{
			object node = F(image, "imageNode");
			// Counts the children of the image's canvas node, which the tests expect to equal the
			// number of labels drawn.
			return (int)node.GetType().GetProperty("ChildrenCount").GetValue(node, null);
		}

		[Fact]
		public void PreferencesOkAppliesEveryThumbnailsOptionAndKeepsThemInTheWindowState()
		{
			bool shownAsSaved = false;
			string title = null, expectedTitle = null, groupTitle = null, folderTitle = null;
			program.Run(delegate
			{
				Click("menuItemGroupThumbnailsByFolder");
				PMImage image = FirstImage;
				// Tag holds the photo's model object; one person and one category are placed on
				// it, so the label options have two labels to show.
				PhotoInfo photo = (PhotoInfo)image.Tag;
				PersonLabelInfo ann = new PersonLabelInfo("Ann", "Lee");
				Library.personList.AddPerson(ann);
				photo.AddPerson(ann, new PointF(0.2f, 0.3f));
				photo.AddCategory(Library.categoryTree.AddCategory("Places", "Beach", false), new PointF(0.5f, 0.5f));
				photo.Description = "Sea";
				// The defaults show none of these.
				Assert.Equal(0, Bullets(image));
				Assert.Equal(0, Labels(image));
				Assert.False(image.TitleVisible || image.CaptionVisible || image.PreviewImageVisible);
				Assert.Equal(PMControl.DecoratorStyles.None, program.Thumbnails.DecoratorStyle);

				OnDialog<FrmProperty>(delegate(FrmProperty dlg)
				{
					// The dialog opens with the window state's values.
					shownAsSaved = ((TrackBar)F(dlg, "sliderGroupSpacing")).Value == 10 && !((CheckBox)F(dlg, "checkFrame")).Checked
						&& ((RadioButton)F(dlg, "radioDropShadowNever")).Checked;
					foreach (string box in new string[] { "checkFrame", "checkCaption", "checkBullet", "checkLabel", "checkNumberOfLabel",
						"checkBoxFileName", "checkBoxPreviewImage", "checkPreviewTextDate" })
						Tick(dlg, box, true);
					Tick(dlg, "checkShowTips", false);
					((TrackBar)F(dlg, "sliderGroupSpacing")).Value = 25;
					((TrackBar)F(dlg, "sliderImageSpacing")).Value = 20;
					((RadioButton)F(dlg, "radioDropShadowAlways")).Checked = true;
					((RadioButton)F(dlg, "radioThumbnailFullPath")).Checked = true;
					Tick(dlg, "checkBoxShowRepresentativePhoto", true);
					((TextBox)F(dlg, "textBoxThreshold")).Text = "2";
					// Switching to another window and back keeps the edits.
					typeof(Form).GetMethod("OnActivated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dlg, new object[] { EventArgs.Empty });
					Press(dlg, "buttonOK");
				});
				// This menu click opens the dialog that the OnDialog handler answers.
				Click("menuItemProperties");

				PMControl pm = program.Thumbnails;
				Assert.Equal(PMControl.DecoratorStyles.Frame, pm.DecoratorStyle);
				Assert.Equal(PMControl.DropShadowStyles.Always, pm.DropShadowStyle);
				Assert.Equal(25, pm.SpaceBetweenGroups);
				// The image spacing slider, set to 20, becomes 0.2 on the control, a hundredth of
				// its value.
				Assert.Equal(0.2f, pm.SpaceBetweenImages);
				Assert.False(pm.ShowTip);
				// Two bullets and two labels, one each for the person and the category; Number is
				// also 2.
				Assert.Equal(2, Bullets(image));
				Assert.Equal(2, Labels(image));
				Assert.Equal(2, image.Number);
				Assert.True(image.CaptionVisible && image.TitleVisible && image.PreviewImageVisible);
				title = image.ShortTitle;
				expectedTitle = Path.GetFileName(photo.Path);
				groupTitle = pm[0].Title;
				// The group title must equal the collection's own title; both are captured here
				// and compared after Run.
				folderTitle = ((CollectionInfo)pm[0].Tag).Title;

				// The threshold works on the next search: 3 photos are more than 2.
				program.Call("SearchAll", false);
				// Call runs the program's SearchAll by name with false, and the pause lets the new
				// result reach the thumbnails.
				ProgramHarness.Pump(300);
				Assert.True(program.Thumbnails.RepresentativeImageMode);
			});
			Assert.True(shownAsSaved);
			Assert.Equal(expectedTitle, title);
			Assert.Equal(folderTitle, groupTitle);
			// The switch also leaves a message in the messages the harness collects.
			Assert.Contains(program.Messages.ToArray(), m => ((string)m).StartsWith("Now switching to 'Representative Photos'"));

			// Closing wrote the window state; the next start reads the choices back.
			NeoPhotoMesaState saved = new NeoPhotoMesaState();
			// A new state object loads what closing the program wrote.
			saved.LoadWindowState();
			Assert.True(saved.ThumbnailFrame && saved.ThumbnailCaption && saved.ThumbnailBullet && saved.ThumbnailLabel
				&& saved.ThumbnailNumberOfLabel && saved.ThumbnailPreview && saved.ThumbnailPreviewTextDate && saved.ThumbnailGroupFullPath);
			Assert.False(saved.NavigationIndicatorShowTips);
			Assert.Equal(25, saved.ThumbnailGroupSpacing);
			Assert.Equal(20, saved.ThumbnailImageSpacing);
			// Always is stored as 2, and title style 0 goes with the file-name title read above.
			Assert.Equal(2, saved.ThumbnailDropShadowStyle);
			Assert.Equal(2, saved.ShowRepresentativeThreshold);
			Assert.True(saved.ThumbnailTitle);
			Assert.Equal(0, saved.ThumbnailTitleStyle);
		}

		[Fact]
		public void ApplyChangesTheThumbnailsAndKeepsTheDialogOpenCancelChangesNothing()
		{
			program.Run(delegate
			{
				PMImage image = FirstImage;
				PhotoInfo photo = (PhotoInfo)image.Tag;
				bool openAfterApply = false, frameAfterApply = false;
				string titleAfterApply = null;
				Exception applyError = null;
				OnDialog<FrmProperty>(delegate(FrmProperty dlg)
				{
					Tick(dlg, "checkFrame", true);
					// checkBoxDate gives the creation date as the title: the short date, a space
					// and the short time, stored as title style 1.
					Tick(dlg, "checkBoxDate", true);
					// A threshold that is no number leaves the option off.
					Tick(dlg, "checkBoxShowRepresentativePhoto", true);
					((TextBox)F(dlg, "textBoxThreshold")).Text = "";
					// Apply with an empty threshold must not throw; any exception is kept for the
					// assertion.
					try { Press(dlg, "buttonApply"); }
					catch (Exception e) { applyError = e; }
					openAfterApply = dlg.Visible;
					frameAfterApply = program.Thumbnails.DecoratorStyle == PMControl.DecoratorStyles.Frame;
					titleAfterApply = image.TitleVisible ? image.ShortTitle : null;
					// Changed, then cancelled.
					Tick(dlg, "checkFrame", false);
					Tick(dlg, "checkBoxDate", false);
					((RadioButton)F(dlg, "radioDropShadowNever")).Checked = true;
					// Cancel after further edits must leave what Apply set: the frame and the date
					// title stay, and the shadow stays Never, the value it already had.
					Press(dlg, "buttonCancel");
				});
				Click("menuItemProperties");

				Assert.Null(applyError);
				Assert.True(openAfterApply);
				Assert.True(frameAfterApply);
				Assert.Equal(photo.CreationDate.ToShortDateString() + " " + photo.CreationDate.ToShortTimeString(), titleAfterApply);
				Assert.False(Globals.dlgProperty.Visible);
				Assert.Equal(PMControl.DecoratorStyles.Frame, program.Thumbnails.DecoratorStyle);
				Assert.True(image.TitleVisible);
				Assert.Equal(PMControl.DropShadowStyles.Never, program.Thumbnails.DropShadowStyle);
				Assert.True(State.ThumbnailFrame && State.ThumbnailTitle);
				Assert.Equal(1, State.ThumbnailTitleStyle);
				// The empty threshold is stored as 0.
				Assert.Equal(0, State.ShowRepresentativeThreshold);
			});
		}

		[Fact]
		public void ExclusionsUnindexThePhotosWhosePathsHoldTheTextAndLeaveTheFiles()
		{
			string excluded = Path.Combine(photos, "photo1.jpg");
			program.Run(delegate
			{
				Assert.Equal(3, Globals.CountPMImage(program.Thumbnails));
				OnDialog<FrmProperty>(delegate(FrmProperty dlg)
				{
					TextBox box = (TextBox)F(dlg, "textBoxExclusion");
					// Two lines give two exclusions: the path of photo1.jpg contains photo1, while
					// nowhere matches none of the three photos.
					box.Text = "photo1\r\nnowhere";
					// Typed: the box's key press marks the list as changed.
					typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.E) });
					Press(dlg, "buttonOK");
				});
				Click("menuItemProperties");

				// One photo leaves both the view and the library, and its file stays on disk,
				// which is checked after Run.
				Assert.Equal(2, Globals.CountPMImage(program.Thumbnails));
				Assert.False(Library.photoList.ContainsKey(excluded));
				Assert.Equal(new object[] { "photo1", "nowhere" }, State.Exclusions.ToArray());
			});
			Assert.True(File.Exists(excluded));
		}

		[Fact]
		public void PanelsShowAndHideFromTheViewMenuTheirButtonsAndTheSplittersAndTheTicksFollow()
		{
			program.Run(delegate
			{
				// The numbers at the start of the messages name the step that failed.
				Control collections = C("panelCollectionsContainer"), thumbs = C("panelThumbnailsContainer"), photo = C("panelPhotoContainer");
				MenuItem collectionsTick = (MenuItem)F("mnuCollectionsPanel"), thumbsTick = (MenuItem)F("mnuThumbnailsPanel"),
					photoTick = (MenuItem)F("mnuPhotoPanel"), infoTick = (MenuItem)F("menuItemPhotoInfoPanel");
				object photopanel = F("photopanel");
				Control info = (Control)F(photopanel, "panelPVInfo");

				Click("mnuCollectionsPanel");
				Assert.True(collections.Width == 0 && !collectionsTick.Checked, "1 " + Sizes());
				Click("mnuCollectionsPanel");
				Assert.True(collections.Width > 0 && collectionsTick.Checked, "2 " + Sizes());
				((Button)F("btnCloseLV")).PerformClick();
				ProgramHarness.Pump(300);
				Assert.True(collections.Width == 0 && !collectionsTick.Checked, "3 " + Sizes());
				// The splitter widens it again.
				collections.Width = 300;
				// Widening the collections panel directly, as the splitter would, must tick its
				// menu item again after the pause.
				ProgramHarness.Pump(300);
				Assert.True(collectionsTick.Checked, "4 " + Sizes());

				Click("mnuThumbnailsPanel");
				// Hiding the thumbnails leaves the photo panel shown.
				Assert.True(thumbs.Height == 0 && photo.Height > 0 && !thumbsTick.Checked && photoTick.Checked, "5 " + Sizes());
				// Hiding the photo panel too shows the thumbnails.
				Click("mnuPhotoPanel");
				Assert.True(photo.Height == 0 && thumbs.Height > 0 && thumbsTick.Checked && !photoTick.Checked, "6 " + Sizes());
				Click("mnuPhotoPanel");
				Assert.True(photo.Height > 0 && thumbs.Height > 0 && photoTick.Checked, "7 " + Sizes());
				((Button)F("btnCloseCV")).PerformClick();
				ProgramHarness.Pump(300);
				Assert.True(thumbs.Height == 0 && photo.Height > 0 && !thumbsTick.Checked && photoTick.Checked, "8 " + Sizes());
				// The photo panel's own X button, with the thumbnails hidden.
				((Button)F(photopanel, "btnClosePV")).PerformClick();
				ProgramHarness.Pump(300);
				Assert.True(photo.Height == 0 && thumbs.Height > 0 && thumbsTick.Checked && !photoTick.Checked, "9 " + Sizes());
				// Other panels' changes leave the hidden photo panel hidden.
				Click("mnuCollectionsPanel");
				// Toggling the collections panel must not reopen the hidden photo panel.
				Assert.Equal(0, photo.Height);
				Click("mnuPhotoPanel");
				// The splitter between thumbnails and photo dragged to the top.
				thumbs.Height = 0;
				// The thumbnails are at height 0 and the splitter's moved event is raised
				// directly, which is how a drag to the top ends.
				typeof(Splitter).GetMethod("OnSplitterMoved", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(F("HSplitterPM"), new object[] { new SplitterEventArgs(0, 0, 0, 0) });
				ProgramHarness.Pump(300);
				Assert.True(!thumbsTick.Checked && photoTick.Checked, "10 " + Sizes());

				Click("menuItemPhotoInfoPanel");
				Assert.True(info.Width == 0 && !infoTick.Checked, "11 " + Sizes());
				Click("menuItemPhotoInfoPanel");
				// Shown again, the info panel comes back at a width of 200.
				Assert.True(info.Width == 200 && infoTick.Checked, "12 " + Sizes());
				((Button)F(photopanel, "btnClosePhotoInfo")).PerformClick();
				Assert.True(info.Width == 0 && !infoTick.Checked, "13 " + Sizes());
			});
		}

		[Fact]
		public void PanelPresetsLayOutThePanelsTheThumbnailModeAndTheFindTab()
		{
			program.Run(delegate
			{
				Control collections = C("panelCollectionsContainer"), thumbs = C("panelThumbnailsContainer"), photo = C("panelPhotoContainer");
				TabControl tabs = (TabControl)F("tabControlLV");
				PMControl pm = program.Thumbnails;
				// The Find tab is selected first, so the presets that must return to tab 0 show
				// that they do.
				tabs.SelectedIndex = 1;

				// menuItem6 leaves only the thumbnails, in the TreeMap layout.
				Click("menuItem6");
				Assert.True(collections.Width == 0 && photo.Height == 0 && thumbs.Height > 0, "14 " + Sizes());
				Assert.Equal(PMControl.LayoutStyles.TreeMap, pm.LayoutStyle);

				// menuItem8 shows all three panels, selects tab 0 and uses the Column layout.
				Click("menuItem8");
				Assert.True(collections.Width > 0 && photo.Height > 0 && thumbs.Height > 0, "15 " + Sizes());
				Assert.Equal(0, tabs.SelectedIndex);
				Assert.Equal(PMControl.LayoutStyles.Column, pm.LayoutStyle);

				tabs.SelectedIndex = 1;
				// menuItem22 shows the collections and the thumbnails without the photo panel, in
				// TreeMap, with the View ticks matching.
				Click("menuItem22");
				Assert.True(collections.Width > 0 && photo.Height == 0 && thumbs.Height > 0, "16 " + Sizes());
				Assert.Equal(0, tabs.SelectedIndex);
				Assert.Equal(PMControl.LayoutStyles.TreeMap, pm.LayoutStyle);
				Assert.True(((MenuItem)F("mnuCollectionsPanel")).Checked && ((MenuItem)F("mnuThumbnailsPanel")).Checked
					&& !((MenuItem)F("mnuPhotoPanel")).Checked);
			});
			// A start that restores the photo panel closed, then Ctrl+3 and View > Photo Panel.
			program.Run(delegate
			{
				// The program starts again with the window state of the first run, where
				// menuItem22 left the photo panel closed; each time the panel is shown it must fit
				// inside the client area.
				Control photo = C("panelPhotoContainer");
				Click("menuItem8");
				Assert.True(photo.Height > 0 && photo.Bottom <= program.Main.ClientSize.Height, "17 " + Sizes());
				Click("mnuPhotoPanel");
				Assert.True(photo.Height == 0, "18 " + Sizes());
				Click("mnuPhotoPanel");
				Assert.True(photo.Height > 0 && photo.Bottom <= program.Main.ClientSize.Height, "19 " + Sizes());
			});
		}

		[Fact]
		public void FindAnnotateSwitchesTheTabAndTheAnnotationCursor()
		{
			program.Run(delegate
			{
				TabControl tabs = (TabControl)F("tabControlLV");
				PMControl pm = program.Thumbnails;
				PictureBox picture = (PictureBox)F(F("photopanel"), "pictureBoxPV");
				// The first click selects tab 1 and a navigation cursor that is not the hand, and
				// entering the photo picture gives it a cursor other than the default.
				Click("menuItemFinalPanel");
				Assert.Equal(1, tabs.SelectedIndex);
				Assert.NotEqual(Cursors.Hand, pm.Cursor);
				Assert.Same(pm.Cursor, pm.NavCursor);
				typeof(Control).GetMethod("OnMouseEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(picture, new object[] { EventArgs.Empty });
				Assert.NotEqual(Cursors.Default, picture.Cursor);

				// The second click returns to tab 0 and the hand cursor.
				Click("menuItemFinalPanel");
				Assert.Equal(0, tabs.SelectedIndex);
				Assert.Equal(Cursors.Hand, pm.Cursor);
			});
		}

		[Fact]
		public void AboutShowsTheNameVersionAndCompany()
		{
			string text = null;
			program.Run(delegate
			{
				OnDialog<FrmAbout>(delegate(FrmAbout about)
				{
					// The title and the text of each direct control are joined with bars, so the
					// name and the company must match whole texts.
					text = about.Text;
					foreach (Control c in about.Controls)
						text += "|" + c.Text;
					// The accept button closes the dialog, which the test then expects to be
					// hidden.
					about.AcceptButton.PerformClick();
				});
				Click("menuItemAbout");
				Assert.False(Globals.dlgAbout.Visible);
			});
			Assert.Contains("|" + Globals.SoftwareName + "|", text);
			Assert.Contains(Globals.SoftwareVersion, text);
			Assert.Contains("|" + Globals.CompanyName + "|", text);
		}
	}
}
