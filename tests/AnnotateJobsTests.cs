/*
 * Drives the running program through ProgramHarness on three photos written for each test, and
 * checks the model and the controls afterwards. The tests call the main form's handlers, menu
 * items and dialogs, and the controls' protected input methods, by reflection. Each test turns to
 * the Annotate tab with Annotate(), adds people and categories to the static Library lists, and
 * finds a photo's thumbnail and PhotoInfo with Thumb and Photo. Before any call that opens a
 * dialog or message box, OnDialog sets h.Answer or the test sets h.MessageAnswer; the texts shown
 * gather in h.Messages. Tag positions are fractions of the unturned photo, from 0 to 1, and are
 * compared with Near.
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
	/// The Annotate tab and photo panel jobs from their controls in the running
	/// program, on photos the tests write.
	/// </summary>
	public class AnnotateJobsTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each fact, so each test gets its own harness and its own
		/// documents folder.
		/// </summary>
		readonly ProgramHarness h = new ProgramHarness();
		/// <summary>
		/// The three written photos; index i here is the i used by Thumb(i) and Photo(i).
		/// </summary>
		readonly string[] paths;

		public AnnotateJobsTests()
		{
			// The harness gets the photos' folder as FolderToAdd; Thumb later finds the thumbnails
			// by these file names.
			paths = ProgramHarness.WritePhotos(Path.Combine(h.Documents, "photos"), 3);
			h.FolderToAdd = Path.GetDirectoryName(paths[0]);
			// The model's lists are static: the people, categories and photos of an earlier start
			// in this process go.
			Library.photoList.Clear();
			Library.personList.Clear();
			Library.categoryTree.Clear();
			// Clears the current photo, so no photo of an earlier test is taken as the one shown.
			Globals.CurrentPhoto = null;
			Globals.CurrentPhotoImage = null;
		}

		public void Dispose()
		{
			// Releases Shift and Control before the harness goes. The key table is reached through
			// a static field, so a test that fails while a key is held would otherwise leave that
			// key down for the next test in the process.
			Key(0x10, false);
			Key(0x11, false);
			h.Dispose();
		}

		/// <summary>
		/// Reads a field of the program through the harness indexer and casts it; a field of
		/// another type throws InvalidCastException.
		/// </summary>
		T F<T>(string field) { return (T)h[field]; }
		ListViewPeopleAnnotation People { get { return F<ListViewPeopleAnnotation>("lstPeople"); } }
		PhotoPanel Panel { get { return F<PhotoPanel>("photopanel"); } }
		/// <summary>
		/// The model's static category tree, the same tree the Annotate handlers act on.
		/// </summary>
		CategoryTree Tree { get { return Library.categoryTree; } }

		/// <summary>
		/// Walks from the runtime type up through its base types with DeclaredOnly, so private
		/// methods of a base class are found too; a plain GetMethod does not return those.
		/// </summary>
		static object Invoke(object o, string method, params object[] args)
		{
			// Argument types come from the runtime values, and a null argument counts as object.
			Type[] types = Array.ConvertAll(args, a => a == null ? typeof(object) : a.GetType());
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly, null, types, null)
					?? (args.Length == 2 && args[0] == null ? t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) : null);
				if (m != null)
					return m.Invoke(o, args);
			}
			// No type in the chain declares a matching method.
			throw new MissingMethodException(o.GetType().Name, method);
		}

		/// <summary>Holds or releases a modifier key (0x10 Shift, 0x11 Control) as Mono's X11 driver records it.</summary>
		static void Key(int vk, bool down)
		{
			// Reaches the platform driver's keyboard through a nonpublic static field; with no
			// keyboard there, nothing is set.
			Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
			object keyboard = x11.GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			if (keyboard == null)
				return;
			byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
			// Writes the down or up value into the entry at vk of the keyboard's key state table.
			keys[vk] = down ? (byte)0x80 : (byte)0;
		}

		PMImage Thumb(int i)
		{
			// Searches every group and compares only file names, so the first thumbnail with that
			// name wins, whatever its folder.
			foreach (PMGroup g in h.Thumbnails)
				foreach (PMImage image in g)
					if (Path.GetFileName(image.Path) == Path.GetFileName(paths[i]))
						return image;
			throw new InvalidOperationException("no thumbnail of " + paths[i]);
		}

		/// <summary>
		/// The thumbnail's Tag carries the model's PhotoInfo for that photo.
		/// </summary>
		PhotoInfo Photo(int i) { return (PhotoInfo)Thumb(i).Tag; }

		/// <summary>The user turns to the Annotate tab.</summary>
		void Annotate()
		{
			// Puts the main form at the screen origin, so the screen points the tests compute with
			// PointToScreen and give to Cursor.Position stay in known places.
			h.Main.Location = new Point(0, 0);
			// Index 1 of tabControlLV is the Annotate tab.
			F<TabControl>("tabControlLV").SelectedIndex = 1;
			// Both annotation panels are maximised so their lists have room; the pump below lets
			// the layout settle.
			F<SharpLibrary.WinControls.CollapsiblePanel>("collapsiblePanelAnnotationPeople").PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Maximized;
			F<SharpLibrary.WinControls.CollapsiblePanel>("collapsiblePanelAnnotationCategories").PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Maximized;
			ProgramHarness.Pump(200);
			// Makes the people list create its control before the tests read its items and item
			// bounds.
			People.CreateControl();
		}

		PersonLabelInfo Person(string first, string last)
		{
			Library.personList.AddPerson(first, last);
			// The list's key is the first name, a space and the last name; for "Bob" with an empty
			// last name it is "Bob ".
			return Library.personList[first + " " + last];
		}

		void SelectPeople(params PersonLabelInfo[] people)
		{
			// Every item not in people is deselected, so a call with no people clears the
			// selection.
			foreach (ListViewItem item in People.Items)
				item.Selected = Array.IndexOf(people, item.Tag) >= 0;
		}

		void SelectPhotos(params int[] photos)
		{
			// Copies the selection first, because deselecting an image changes SelectedImages
			// while it is being enumerated; with no indexes the call only clears.
			foreach (PMImage image in new ArrayList(h.Thumbnails.SelectedImages))
				image.Selected = false;
			foreach (int i in photos)
				Thumb(i).Selected = true;
		}

		Control Canvas
		{
			get
			{
				// The thumbnail control's nonpublic canvas receives the mouse input and the drops.
				return (Control)h.Thumbnails.GetType().GetProperty("Canvas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(h.Thumbnails, null);
			}
		}

		/// <summary>The canvas point at the fractions (fx, fy) of the thumbnail's image.</summary>
		Point At(PMImage image, float fx, float fy)
		{
			object node = ProgramHarness.Field(image, "imageNode");
			// The image's bounds, in the local coordinates of its image node.
			RectangleF bounds = (RectangleF)typeof(PMImage).GetProperty("ImageBounds", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(image, null);
			// Node coordinates to scene coordinates.
			RectangleF r = (RectangleF)Invoke(node, "LocalToGlobal", bounds);
			object camera = Canvas.GetType().GetProperty("Camera").GetValue(Canvas, null);
			// Scene to canvas pixels through the camera. For example, scene bounds (100, 50, 160,
			// 120) with fx 0.3 and fy 0.6 give the scene point (148, 122). In the home view the
			// camera leaves it unchanged, and rounding makes the canvas point (148, 122).
			PointF p = (PointF)Invoke(camera, "ViewToLocal", new PointF(r.X + fx * r.Width, r.Y + fy * r.Height));
			return Point.Round(p);
		}

		void Mouse(Control c, string method, MouseButtons button, Point p)
		{
			// One click at p; the 30 ms pump lets the control's queued work run before the next
			// event.
			Invoke(c, method, new MouseEventArgs(button, 1, p.X, p.Y, 0));
			ProgramHarness.Pump(30);
		}

		static object[] Children(Control c)
		{
			object[] all = new object[c.Controls.Count];
			// Copied to an object array, so Assert.Contains can look for a label control such as a
			// PersonLabelInfo among the picture box's children.
			c.Controls.CopyTo(all, 0);
			return all;
		}

		static void Near(float expected, float actual)
		{
			// The 0.08 tolerance absorbs rounding to whole pixels; an expected 0.3 accepts
			// anything from 0.22 to 0.38.
			Assert.InRange(actual, expected - 0.08f, expected + 0.08f);
		}

		/// <summary>Answers the program's FrmEditName / FrmHotkey / FrmCategory with OK after setting it up.</summary>
		void OnDialog<TForm>(Action<TForm> setup) where TForm : Form
		{
			h.Answer = f =>
			{
				// Returns false for any other form, leaving that form unanswered by this setup.
				if (!(f is TForm))
					return false;
				setup((TForm)f);
				// Setting DialogResult to OK makes the program take the values setup put into the
				// form.
				f.DialogResult = DialogResult.OK;
				return true;
			};
		}

		[Fact]
		public void CreatePersonByButtonAndEnterRefusesEmptyAndDuplicateNames()
		{
			h.Run(() =>
			{
				Annotate();
				TextBox first = F<TextBox>("txtFirst"), last = F<TextBox>("txtLast");
				first.Text = "Ann"; last.Text = "Lee";
				h.Call("btnCreateName_Click", null, EventArgs.Empty);
				// Creating Ann emptied both boxes, so Bob is created with an empty last name and
				// is stored under "Bob ".
				first.Text = "Bob";
				h.Call("txtLast_KeyDown", last, new KeyEventArgs(Keys.Enter));
				// Both boxes are empty now, which gives the first message.
				h.Call("btnCreateName_Click", null, EventArgs.Empty);
				first.Text = "Ann"; last.Text = "Lee";
				// Ann Lee already exists: the message is shown, no item is added, and the existing
				// Ann is selected instead.
				h.Call("txtFirst_KeyDown", first, new KeyEventArgs(Keys.Enter));

				Assert.Equal(2, People.Items.Count);
				Assert.Equal(2, F<ListView>("lstSearchPeople").Items.Count);
				Assert.Equal("Total 2 people", F<Label>("lblPeople").Text);
				Assert.True(Library.personList.ContainsKey("Bob "));
				Assert.Equal(new object[] { "Please enter the person's first and last name", "Ann Lee already exists in the list" }, h.Messages.ToArray());
				Assert.Same(Library.personList["Ann Lee"], People.SelectedItems[0].Tag);
				Assert.Equal("", first.Text + last.Text);
			});
		}

		[Fact]
		public void RenamePersonNeedsOneSelectedAndRefusesATakenName()
		{
			h.Run(() =>
			{
				Annotate();
				PersonLabelInfo ann = Person("Ann", "Lee"), bob = Person("Bob", "Ray");
				Photo(0).AddPerson(ann, new PointF(0, 0));
				string[] name = { "Anna", "Lee" };
				int shown = 0;
				OnDialog<FrmEditName>(f => { shown++; f.FirstName = name[0]; f.LastName = name[1]; });

				SelectPeople(ann, bob);
				// With two people selected, the rename dialog is not shown and no message is
				// given.
				h.Call("btnEditName_Click", null, EventArgs.Empty);
				Assert.Equal(0, shown);
				SelectPeople(ann);
				h.Call("btnEditName_Click", null, EventArgs.Empty);
				Assert.Equal("Anna Lee", ann.Text);
				Assert.Equal("Anna", People.FindListViewItem(ann).Text);
				// The photo holding Ann is marked changed, because its tag now carries the new
				// name.
				Assert.True(Photo(0).PhotoInfoChanged);
				// The dialog lambda reads the variable name when it runs, so the next dialog gets
				// the new array.
				name = new string[] { "Bob", "Ray" };
				h.Call("btnEditName_Click", null, EventArgs.Empty);
				Assert.Equal(2, shown);
				Assert.Equal("Anna Lee", ann.Text);
				Assert.Equal(new object[] { "Bob Ray already exists in the list" }, h.Messages.ToArray());
			});
		}

		[Fact]
		public void DeletePersonWhenConfirmedLeavesEveryPhotoAndTheSearch()
		{
			h.Run(() =>
			{
				Annotate();
				PersonLabelInfo ann = Person("Ann", "Lee");
				Photo(0).AddPerson(ann, new PointF(0.5f, 0.5f));
				SearchQuery query = F<SearchQuery>("searchQuery");
				// The search query holds Ann through the search list's item, so the test can check
				// that deleting her also removes her from the query.
				query.UpdatePeople(new ArrayList(new object[] { F<ListViewPeople>("lstSearchPeople").Items[0] }));
				Assert.True(query.HasPerson(ann));
				SelectPeople(ann);

				// Cancel at the confirmation leaves the person; that message is also
				// h.Messages[0], which is checked at the end.
				h.MessageAnswer = text => "Cancel";
				h.Call("btnDeleteName_Click", null, EventArgs.Empty);
				Assert.Equal(1, People.Items.Count);
				h.MessageAnswer = text => "OK";
				h.Call("btnDeleteName_Click", null, EventArgs.Empty);

				Assert.Equal(0, People.Items.Count);
				Assert.Equal(0, F<ListView>("lstSearchPeople").Items.Count);
				Assert.Null(Photo(0).ContainsPerson(ann));
				Assert.False(query.HasPerson(ann));
				// Deleting a person takes only the tags off; all three photos stay in the library
				// and their files stay on disk.
				Assert.Equal(3, Library.photoList.Count);
				Assert.True(File.Exists(paths[0]));
				Assert.StartsWith("1 selected name will be removed", (string)h.Messages[0]);
			});
		}

		[Fact]
		public void HotkeySetFromTheMenuMovesToTheNewOwnerAndTagsAtTheMouse()
		{
			h.Run(() =>
			{
				Annotate();
				PersonLabelInfo ann = Person("Ann", "Lee"), bob = Person("Bob", "Ray");
				int offered = 0;
				OnDialog<FrmHotkey>(f => offered = f.HotkeyIndex);
				SelectPeople(ann);
				// Traced here: Ann is offered 2 and keeps it. Bob is then offered 3, and combo
				// index 0 gives him F2, which Ann loses. Later Bob, holding F2, is offered 2, and
				// combo index 2 gives him F4.
				F<MenuItem>("menuItemSetPeopleHotkey").PerformClick();
				Assert.Equal(2, offered);
				Assert.Equal(2, ann.Hotkey);
				SelectPeople(bob);
				OnDialog<FrmHotkey>(f => { offered = f.HotkeyIndex; ((ComboBox)ProgramHarness.Field(f, "cmbHotkey")).SelectedIndex = 0; });
				F<MenuItem>("menuItemSetPeopleHotkey").PerformClick();
				Assert.Equal(3, offered);
				Assert.Equal(0, ann.Hotkey);
				Assert.Equal("", People.FindListViewItem(ann).SubItems[4].Text);
				Assert.Equal("F 2", People.FindListViewItem(bob).SubItems[4].Text);

				// F2 with the mouse over a thumbnail tags that photo where the mouse is.
				PMImage thumb = Thumb(1);
				// The mouse rests over thumbnail 1 at the fractions (0.3, 0.6); F2 on the
				// thumbnail control then tags that photo at this point.
				Mouse(Canvas, "OnMouseMove", MouseButtons.None, At(thumb, 0.3f, 0.6f));
				h.Call("pmControlThumbnails_KeyDown", h.Thumbnails, new KeyEventArgs(Keys.F2));
				PersonLabelInfoWrapper w = Photo(1).ContainsPerson(bob);
				Assert.NotNull(w);
				Near(0.3f, w.Pos.X);
				Near(0.6f, w.Pos.Y);
				Assert.Null(Photo(1).ContainsPerson(ann));

				// Over the photo in the photo panel, with the panel focused; the photo is turned 90
				// degrees, so the stored position is the one in the unturned photo.
				Photo(2).Orientation = (int)PMOrientation.ROTATE90;
				// With the turn, a point (u, v) in the shown picture is kept as (v, 1 - u) in the
				// unturned photo.
				Panel.ShowPhoto(Photo(2));
				Control box = (Control)ProgramHarness.Field(Panel, "pictureBoxPV");
				Rectangle r = Panel.GetDrawingRectangle();
				// A quarter across and half down the drawn picture: (0.25, 0.5) on screen is kept
				// as (0.5, 0.75).
				Cursor.Position = box.PointToScreen(new Point(r.X + r.Width / 4, r.Y + r.Height / 2));
				// Gives the panel time to register the new cursor position before the key.
				ProgramHarness.Pump(200);
				((Control)ProgramHarness.Field(Panel, "panelPhotoPanel")).Focus();
				Assert.True(Panel.PhotoFocused);
				// The main form's KeyDown sends F2 to the photo panel only while the panel's photo
				// is focused, hence the Focus call above.
				h.Call("FrmPhotoMesa_KeyDown", h.Main, new KeyEventArgs(Keys.F2));
				w = Photo(2).ContainsPerson(bob);
				Assert.NotNull(w);
				Near(0.5f, w.Pos.X);
				Near(0.75f, w.Pos.Y);

				// Bob moves to F4, which frees F2; deleting Bob frees F4.
				OnDialog<FrmHotkey>(f => { offered = f.HotkeyIndex; ((ComboBox)ProgramHarness.Field(f, "cmbHotkey")).SelectedIndex = 2; });
				F<MenuItem>("menuItemSetPeopleHotkey").PerformClick();
				Assert.Equal(2, offered);
				Assert.Equal(4, bob.Hotkey);
				Assert.Null(People.GetHotkeyPerson(Keys.F2));
				h.MessageAnswer = text => "OK";
				// Bob is still the selected person; the OK answer confirms the delete.
				h.Call("btnDeleteName_Click", null, EventArgs.Empty);
				Assert.Null(People.GetHotkeyPerson(Keys.F4));
			});
		}

		[Fact]
		public void NameFilterNarrowsThePeopleListToTheMatchingNames()
		{
			h.Run(() =>
			{
				Annotate();
				Person("Ann", "Lee"); Person("Bob", "Ray"); Person("Joanna", "Fox");
				TextBox filter = F<TextBox>("txtPeopleSearch");
				// Matching ignores case and looks at both names: "ANN" matches Ann and Joanna, and
				// "ray" matches Bob through his last name.
				filter.Text = "ANN";
				Assert.Equal(new string[] { "Ann", "Joanna" }, Names());
				filter.Text = "ray";
				Assert.Equal(new string[] { "Bob" }, Names());
				filter.Text = "";
				Assert.Equal(3, People.Items.Count);
			});
		}

		string[] Names()
		{
			ArrayList names = new ArrayList();
			foreach (ListViewItem item in People.Items)
				names.Add(item.Text);
			// Sorted, so the checks do not depend on the list's own order.
			names.Sort();
			return (string[])names.ToArray(typeof(string));
		}

		[Fact]
		public void TickTagsTheSelectedPhotosAndWithoutSelectionIsRefusedAndReverted()
		{
			h.Run(() =>
			{
				Annotate();
				PersonLabelInfo ann = Person("Ann", "Lee");
				CategoryLabelInfo places = Tree.AddCategory("Places", "", true);
				ListViewItem item = People.FindListViewItem(ann);
				// The tick box column: the first 30 pixels of the list.
				Cursor.Position = People.PointToScreen(new Point(8, item.Bounds.Y + 4));
				// Lets the list register the cursor over the tick box column before the item is
				// ticked.
				ProgramHarness.Pump(100);

				SelectPhotos(0, 1);
				// With photos 0 and 1 selected, the tick tags both of them, and the category
				// node's tick does the same.
				item.Checked = true;
				Tree.FindTreeNode(places.FullName).Checked = true;
				ProgramHarness.Pump(100);
				foreach (int i in new int[] { 0, 1 })
				{
					Assert.NotNull(Photo(i).ContainsPerson(ann));
					Assert.NotNull(Photo(i).ContainsSameCategoryAs(places));
				}
				Assert.Null(Photo(2).ContainsPerson(ann));
				Assert.Equal(2, ann.Count);
				// Column 2 of the item shows Ann's count, here 2.
				Assert.Contains("2", item.SubItems[2].Text);
				item.Checked = false;
				Assert.Null(Photo(0).ContainsPerson(ann));

				SelectPhotos();
				item.Checked = true;
				// With no photo selected, the tick is refused and undone a little later, so the
				// test waits 300 ms before checking.
				ProgramHarness.Pump(300);
				Assert.False(item.Checked);
				TreeNode node = Tree.FindTreeNode(places.FullName);
				node.Checked = false;
				ProgramHarness.Pump(300);
				// The category untick is undone the same way, and photo 1 keeps the category.
				Assert.True(node.Checked);
				Assert.Contains("No images are selected! Please select images to annotate.", h.Messages.ToArray());
				Assert.NotNull(Photo(1).ContainsSameCategoryAs(places));
			});
		}

		[Fact]
		public void DraggedPeopleAndCategoryTagAThumbnailOrTheSelectionAndThePhotoAtTheDropPoint()
		{
			h.Run(() =>
			{
				Annotate();
				PersonLabelInfo ann = Person("Ann", "Lee");
				CategoryLabelInfo places = Tree.AddCategory("Places", "", true);
				SelectPeople(ann);
				SelectPhotos(1, 2);
				Control canvas = Canvas;

				// Onto a thumbnail that is not selected: that photo alone, at the drop point.
				Point p = canvas.PointToScreen(At(Thumb(0), 0.25f, 0.75f));
				// DragEventArgs takes screen coordinates, so the canvas point is turned to screen
				// first. Thumbnail 0 is not selected, so only photo 0 is tagged, at the drop
				// point.
				Invoke(canvas, "OnDragDrop", new DragEventArgs(new DataObject("Person"), 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.Copy));
				PersonLabelInfoWrapper w = Photo(0).ContainsPerson(ann);
				Assert.NotNull(w);
				Near(0.25f, w.Pos.X);
				Near(0.75f, w.Pos.Y);
				Assert.Null(Photo(1).ContainsPerson(ann));

				// A category node onto a selected one: every selected photo, at the default corner.
				p = canvas.PointToScreen(At(Thumb(1), 0.5f, 0.5f));
				// The data is the tree node itself. Dropped on selected thumbnail 1, it tags both
				// selected photos 1 and 2 at (1, 0), and leaves photo 0 untouched.
				Invoke(canvas, "OnDragDrop", new DragEventArgs(new DataObject(Tree.FindTreeNode(places.FullName)), 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.Copy));
				foreach (int i in new int[] { 1, 2 })
				{
					CategoryLabelInfoWrapper c = Photo(i).ContainsSameCategoryAs(places);
					Assert.NotNull(c);
					Assert.Equal(new PointF(1, 0), c.Pos);
				}
				Assert.Null(Photo(0).ContainsSameCategoryAs(places));

				// Onto the photo in the photo panel.
				Panel.ShowPhoto(Photo(2));
				Control box = (Control)ProgramHarness.Field(Panel, "pictureBoxPV");
				Rectangle r = Panel.GetDrawingRectangle();
				p = box.PointToScreen(new Point(r.X + r.Width * 3 / 4, r.Y + r.Height / 4));
				// The list offers its drag as Copy: the photo must accept that.
				DragEventArgs over = new DragEventArgs(new DataObject("Person"), 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.None);
				// The drag starts with Effect None; the handler has to set an effect that allows
				// Copy.
				Invoke(box, "OnDragOver", over);
				Assert.Equal(DragDropEffects.Copy, over.Effect & over.AllowedEffect);
				// Dropped at three quarters across and a quarter down, so the tag is kept at
				// (0.75, 0.25).
				Invoke(box, "OnDragDrop", new DragEventArgs(new DataObject("Person"), 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.Copy));
				w = Photo(2).ContainsPerson(ann);
				Assert.NotNull(w);
				Near(0.75f, w.Pos.X);
				Near(0.25f, w.Pos.Y);
				// The tag is shown as the person's label control inside the picture box.
				Assert.Contains(ann, Children(box));
			});
		}

		[Fact]
		public void CategoriesNewSubRenameDeleteAndMoveFollowInTheFindTree()
		{
			h.Run(() =>
			{
				Annotate();
				TreeListViewCategory find = F<TreeListViewCategory>("treeListViewCategory");
				h.Call("btnNewCategory_Click", null, EventArgs.Empty);
				// Full names join parent and child with a colon; a top-level category ends in one,
				// as "New Category:" does.
				TreeNode places = Tree.FindTreeNode("New Category:");
				Assert.NotNull(places);
				Rename(places, "Places");
				Assert.Equal("Places", places.Text);
				Assert.NotNull(find.FindTreeNode("Places:"));

				Tree.SelectedNode = places;
				h.Call("btnNewNode_Click", null, EventArgs.Empty);
				TreeNode paris = Tree.FindTreeNode("Places:New Node");
				Assert.NotNull(paris);
				Rename(paris, "Paris");
				Assert.NotNull(Tree.FindTreeNode("Places:Paris"));
				Photo(0).AddCategory((CategoryLabelInfo)paris.Tag, new PointF(1, 0));

				h.Call("btnNewCategory_Click", null, EventArgs.Empty);
				TreeNode trips = Tree.FindTreeNode("New Category:");
				// The taken name is refused with a message, and the node keeps the text "New
				// Category".
				Rename(trips, "Places");
				Assert.Equal(new object[] { "Category name you specified already exists. Specify a different category name." }, h.Messages.ToArray());
				Assert.Equal("New Category", trips.Text);
				Rename(trips, "Trips");

				// Move Category To: Paris under Trips.
				Tree.SelectedNode = paris;
				OnDialog<FrmCategory>(f =>
				{
					TreeView tv = (TreeView)ProgramHarness.Field(f, "tvCategory");
					foreach (TreeNode n in tv.Nodes)
						if (n.Text == "Trips")
							tv.SelectedNode = n;
				});
				// The FrmCategory answer above picks Trips as the new parent of the selected
				// Paris.
				F<Button>("btnMove").PerformClick();
				Assert.NotNull(Tree.FindTreeNode("Trips:Paris"));
				Assert.Null(Tree.FindTreeNode("Places:Paris"));
				Assert.NotNull(find.FindTreeNode("Trips:Paris"));

				// Delete with its subcategories, after the confirmation.
				Tree.SelectedNode = Tree.FindTreeNode("Trips:");
				h.MessageAnswer = text => "OK";
				h.Call("btnCategoryDelete_Click", null, EventArgs.Empty);
				// Index 1, since Messages[0] is the duplicate-name message given earlier.
				Assert.StartsWith("Trips: and it's subcategory will be removed", (string)h.Messages[1]);
				Assert.Null(Tree.FindTreeNode("Trips:"));
				Assert.Null(Tree.FindTreeNode("Trips:Paris"));
				Assert.Null(find.FindTreeNode("Trips:"));
				// Deleting Trips takes Paris off photo 0 too.
				Assert.Equal(0, Photo(0).GetCategoriesCount);
				Assert.NotNull(Tree.FindTreeNode("Places:"));
			});
		}

		/// <summary>Rename as the Rename button starts it: label edit, then the edit's end.</summary>
		void Rename(TreeNode node, string label)
		{
			// The node must be selected, because the Rename button acts on the tree's selected
			// node.
			Tree.SelectedNode = node;
			h.Call("btnCategoryEdit_Click", null, EventArgs.Empty);
			// The handler gets the new label as if the user had typed it, and decides whether the
			// rename goes through.
			h.Call("tvCategory_AfterLabelEdit", Tree, new NodeLabelEditEventArgs(node, label));
			// EndEdit(true) cancels the edit box, so the node's text is only what the handler set.
			node.EndEdit(true);
		}

		[Fact]
		public void ThumbnailLabelMovesByDragAndDeleteLabelRemovesTheTag()
		{
			h.Run(() =>
			{
				Annotate();
				PersonLabelInfo ann = Person("Ann", "Lee");
				// Preferences: labels on thumbnails.
				((NeoPhotoMesaState)h["windowstate"]).ThumbnailLabel = true;
				PhotoInfo photo = Photo(0);
				photo.LocatePerson(ann, 0.3f, 0.3f);
				PMImage thumb = Thumb(0);
				// The pump lets the thumbnail draw the new label before Labels reads it.
				ProgramHarness.Pump(200);
				ArrayList labels = Labels(thumb);
				Assert.Equal(1, labels.Count);
				object label = labels[0];

				Control canvas = Canvas;
				Point from = At(thumb, 0.3f, 0.3f), to = At(thumb, 0.6f, 0.5f);
				// Moves, presses the left button on the label, moves in five steps to (0.6, 0.5)
				// and releases; the stored position follows the label.
				Mouse(canvas, "OnMouseMove", MouseButtons.None, from);
				Mouse(canvas, "OnMouseDown", MouseButtons.Left, from);
				for (int i = 1; i <= 5; i++)
					Mouse(canvas, "OnMouseMove", MouseButtons.Left, new Point(from.X + i * (to.X - from.X) / 5, from.Y + i * (to.Y - from.Y) / 5));
				Mouse(canvas, "OnMouseUp", MouseButtons.Left, to);
				PersonLabelInfoWrapper w = photo.ContainsPerson(ann);
				Near(0.6f, w.Pos.X);
				Near(0.5f, w.Pos.Y);

				// The label's menu item "Delete Label".
				Type handler = typeof(PMControl).Assembly.GetType("Fenrofen.PhotoMesaControl.LabelEventHandler");
				// Builds the control's nonpublic Delete Label menu item for this thumbnail and
				// label.
				object item = Activator.CreateInstance(handler.GetNestedType("DeleteLabelMenuItem", BindingFlags.NonPublic), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { "Delete Label", thumb, label }, null);
				object events = null;
				// Takes the control's field of the handler's type; mi_Click on that handler runs
				// the menu item's job.
				foreach (FieldInfo f in typeof(PMControl).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
					if (f.FieldType == handler)
						events = f.GetValue(h.Thumbnails);
				Invoke(events, "mi_Click", item, EventArgs.Empty);
				Assert.Null(photo.ContainsPerson(ann));
				Assert.Equal(0, Labels(thumb).Count);
			});
		}

		static ArrayList Labels(PMImage thumb)
		{
			ArrayList labels = new ArrayList();
			// The image node enumerates its child clips, and each clip enumerates its labels; the
			// list flattens them.
			foreach (IEnumerable clip in (IEnumerable)ProgramHarness.Field(thumb, "imageNode"))
				foreach (object label in clip)
					labels.Add(label);
			return labels;
		}

		[Fact]
		public void PhotoPanelPlacesLabelsShowsInfoAndSelectsMovesAndRemovesThem()
		{
			h.Run(() =>
			{
				Annotate();
				PersonLabelInfo ann = Person("Ann", "Lee");
				CategoryLabelInfo places = Tree.AddCategory("Places", "", true);
				PhotoInfo photo = Photo(1);
				photo.LocatePerson(ann, 0.25f, 0.5f);
				photo.AddCategory(places, new PointF(1, 0));
				h.Thumbnails.FocusImage = Thumb(1);
				// The FocusChanged handler makes the focused thumbnail's photo current and shows
				// it in the photo panel.
				h.Call("pmControlThumbnails_FocusChanged", h.Thumbnails, EventArgs.Empty);
				Assert.Same(photo, Globals.CurrentPhoto);

				Control box = (Control)ProgramHarness.Field(Panel, "pictureBoxPV");
				Rectangle r = Panel.GetDrawingRectangle();
				Assert.True(r.Width > 50);
				Assert.Contains(ann, Children(box));
				Assert.Contains(places, Children(box));
				// Ann's label is centred, within a pixel, on (0.25, 0.5) of the drawn picture.
				Assert.InRange(ann.Left + ann.Width / 2 - (r.X + r.Width / 4), -1, 1);
				Assert.InRange(ann.Top + ann.Height / 2 - (r.Y + r.Height / 2), -1, 1);
				// The category at (1, 0) puts its label's top-right corner on the picture's
				// top-right corner.
				Assert.Equal(r.Right, places.Right);
				Assert.Equal(r.Y, places.Top);
				Assert.Contains("Date: ", ((Control)ProgramHarness.Field(Panel, "txtPhotoInfo")).Text);
				Assert.StartsWith("Photo: ", ((Control)ProgramHarness.Field(Panel, "lblPhotoPanel")).Text);

				// Show Labels off and on (toolbar toggle).
				ToolBarButton show = (ToolBarButton)ProgramHarness.Field(Panel, "toolBarButtonShowLabel");
				// The handler reads the button's Pushed state, so each state is set before the
				// click.
				show.Pushed = false;
				Invoke(Panel, "toolBarPhotoViewer_ButtonClick", null, new ToolBarButtonClickEventArgs(show));
				Assert.False(ann.Visible);
				show.Pushed = true;
				Invoke(Panel, "toolBarPhotoViewer_ButtonClick", null, new ToolBarButtonClickEventArgs(show));
				Assert.True(ann.Visible && places.Visible);

				// Rubber band over the person's label only.
				Point a = new Point(r.X + 2, ann.Top - 2), b = new Point(ann.Right + 2, ann.Bottom + 2);
				// The band runs from the picture's left edge, just above Ann's label, to past its
				// bottom-right corner; the category label at the top right stays outside it.
				Mouse(box, "OnMouseDown", MouseButtons.Left, a);
				Mouse(box, "OnMouseMove", MouseButtons.Left, b);
				Mouse(box, "OnMouseUp", MouseButtons.Left, b);
				Assert.True(ann.Selected);
				Assert.False(places.Selected);

				// Ctrl-click adds the category label; a drag moves both.
				Key(0x11, true);
				// Control held during the press adds the category label to the selection instead
				// of replacing it.
				Mouse(places, "OnMouseDown", MouseButtons.Left, new Point(2, 2));
				Key(0x11, false);
				Assert.True(ann.Selected && places.Selected);
				int x = ann.Left;
				// A 20-pixel drag of one selected label moves both down by the same amount; Ann's
				// left edge and horizontal place stay.
				Mouse(places, "OnMouseMove", MouseButtons.Left, new Point(2, 22));
				Mouse(places, "OnMouseUp", MouseButtons.Left, new Point(2, 22));
				Assert.True(ann.Top > r.Y + r.Height / 2 - ann.Height / 2 + 10);
				Assert.Equal(x, ann.Left);
				Assert.True(photo.ContainsPerson(ann).Pos.Y > 0.55f);
				Assert.NotEqual(new PointF(1, 0), photo.ContainsSameCategoryAs(places).Pos);

				// Remove Label: the toolbar for the person, then the Delete key for the category.
				Key(0x11, true);
				// A second Control-click takes the category label out again, leaving only Ann
				// selected for Remove Label.
				Mouse(places, "OnMouseDown", MouseButtons.Left, new Point(2, 2));
				Key(0x11, false);
				Mouse(places, "OnMouseUp", MouseButtons.Left, new Point(2, 2));
				Assert.False(places.Selected);
				ToolBar bar = (ToolBar)ProgramHarness.Field(Panel, "toolBarPhotoViewer");
				foreach (ToolBarButton button in bar.Buttons)
					if (button.ToolTipText == "Remove Label")
						Invoke(Panel, "toolBarPhotoViewer_ButtonClick", bar, new ToolBarButtonClickEventArgs(button));
				Assert.Null(photo.ContainsPerson(ann));
				Assert.NotNull(photo.ContainsSameCategoryAs(places));
				// A plain click selects the category label; the focused panel then lets Delete,
				// through the main form's KeyDown, remove it.
				Mouse(places, "OnMouseDown", MouseButtons.Left, new Point(2, 2));
				Mouse(places, "OnMouseUp", MouseButtons.Left, new Point(2, 2));
				((Control)ProgramHarness.Field(Panel, "panelPhotoPanel")).Focus();
				h.Call("FrmPhotoMesa_KeyDown", h.Main, new KeyEventArgs(Keys.Delete));
				Assert.Null(photo.ContainsSameCategoryAs(places));
				Assert.Equal(0, box.Controls.Count);
			});
		}

		[Fact]
		public void ATagDroppedOnATurnedThumbnailIsDrawnAtTheDropPoint()
		{
			// A library whose photos are turned 90 degrees: their thumbnails stand upright.
			string file = Path.Combine(h.Documents, "Turned.photomesadb");
			// This library file is built before the program starts and is passed to h.Run.
			Library library = new Library(file);
			library.AddPhotosInFolder(Path.GetDirectoryName(paths[0]));
			foreach (PhotoInfo photo in Library.photoList.GetPhotoList)
				photo.Orientation = (int)PMOrientation.ROTATE90;
			// The saved library's last search covers the photos' folder.
			library.lastSearchContent.SearchFolder = new ArrayList(new string[] { Path.GetDirectoryName(paths[0]) });
			library.SaveLibrary(file);
			// The static photo list is cleared again, so the run starts only from the saved file.
			Library.photoList.Clear();
			h.Run(() =>
			{
				Annotate();
				((NeoPhotoMesaState)h["windowstate"]).ThumbnailLabel = true;
				PersonLabelInfo ann = Person("Ann", "Lee");
				SelectPeople(ann);
				PMImage thumb = Thumb(0);
				Point p = Canvas.PointToScreen(At(thumb, 0.25f, 0.75f));
				// The upright thumbnail is dropped on at (0.25, 0.75); with (u, v) kept as (v, 1 -
				// u), the stored place is (0.75, 0.75).
				Invoke(Canvas, "OnDragDrop", new DragEventArgs(new DataObject("Person"), 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.Copy));
				// Kept as a place on the unturned photo, drawn where it was dropped.
				PersonLabelInfoWrapper w = Photo(0).ContainsPerson(ann);
				Near(0.75f, w.Pos.X);
				Near(0.75f, w.Pos.Y);
				object label = Labels(thumb)[0];
				// The thumbnail's label reads back the drop point (0.25, 0.75), not the stored
				// place.
				Near(0.25f, (float)label.GetType().GetProperty("XPos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(label, null));
				Near(0.75f, (float)label.GetType().GetProperty("YPos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(label, null));
			}, file);
		}
	}
}
