/*
 * Tests the program's Find tab and View menu jobs against a library that the constructor writes to
 * disk and saves before each test. The library has seven JPEG files, two people, three categories,
 * two descriptions, two photo marks and three search folders. Each test starts the program through
 * ProgramHarness on that file and drives controls, menu items and named handlers, then reads back
 * the thumbnails group by group. The model's static lists and Globals.CurrentPhoto carry over
 * between tests, so the constructor resets them first. Shown and Photos pump messages before
 * reading, so the thumbnail thread has finished with the groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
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
	/// The Find tab and the View menu's show / sort / group jobs, run from
	/// their controls in the program on a library the test writes: seven photos in Beach,
	/// Mountain and Mountain/Snow, tagged with Ann and Bob and with Places\Beach, Places\Hills
	/// and Events\Holiday; b0 is a favourite and m1 hidden.
	/// </summary>
	public class FindJobsTests : IDisposable
	{
		/// <summary>
		/// The harness supplies the Documents folder and the running main window, and Dispose
		/// disposes it; xUnit builds a new instance, and so a new library, for every test.
		/// </summary>
		readonly ProgramHarness h = new ProgramHarness();
		readonly string beach, mountain, snow, file;

		public FindJobsTests()
		{
			string photos = Path.Combine(h.Documents, "photos");
			beach = Path.Combine(photos, "Beach");
			mountain = Path.Combine(photos, "Mountain");
			snow = Path.Combine(mountain, "Snow");
			// The sizes give the aspect ratios the sort test expects (b1 0.6, b2 1, b0 2). The
			// times put b0, b1 and b2 in 2019 and the rest in 2020, which the year, month and date
			// tests depend on.
			Photo(beach, "b0", 240, 120, "2019-06-10 10:00");
			Photo(beach, "b1", 120, 200, "2019-06-12 11:00");
			Photo(beach, "b2", 160, 160, "2019-07-01 19:00");
			Photo(mountain, "m0", 240, 120, "2020-03-05 09:00");
			Photo(mountain, "m1", 120, 180, "2020-03-07 09:00");
			Photo(snow, "s0", 200, 150, "2020-12-24 20:00");
			Photo(snow, "s1", 150, 200, "2020-12-25 08:00");

			// The program makes one main window per process: the photo the last start showed
			// belongs to a closed window.
			Globals.CurrentPhoto = null;
			file = Path.Combine(h.Documents, "Find.photomesadb");
			Library library = new Library(file);
			// The model's lists are static: the last test's photos, people and categories go.
			library.Clear();
			// Snow is added on its own even though it sits inside Mountain, so the tests do not
			// depend on whether AddPhotosInFolder also reads sub-folders.
			library.AddPhotosInFolder(beach);
			library.AddPhotosInFolder(mountain);
			library.AddPhotosInFolder(snow);
			Library.personList.AddPerson("Ann", "Lee");
			Library.personList.AddPerson("Bob", "Roe");
			// Ann ends up on b0, b1, m0 and s0, and Bob on b1, m1 and s0; the filter and group
			// tests below count on these sets.
			Tag(Library.personList["Ann Lee"], "b0", "b1", "m0", "s0");
			Tag(Library.personList["Bob Roe"], "b1", "m1", "s0");
			// AddCategory returns the label that Tag attaches, so each call both creates the value
			// and tags its photos.
			Tag(Library.categoryTree.AddCategory("Places", "Beach", false), "b0", "b2");
			Tag(Library.categoryTree.AddCategory("Places", "Hills", false), "m0", "m1", "s0");
			Tag(Library.categoryTree.AddCategory("Events", "Holiday", false), "b0", "s0", "s1");
			Find("b2").Description = "sunset picnic";
			Find("s0").Description = "christmas snow";
			// The tests treat mark 1 as a favourite and mark 2 as hidden, which is why m1 is
			// missing from every default result.
			Find("b0").PhotoMark = 1;
			Find("m1").PhotoMark = 2;
			// With these folders as the last search, the program's first search shows the six
			// unhidden photos.
			library.lastSearchContent.SearchFolder = new ArrayList(new string[] { beach, mountain, snow });
			// Saving comes last, because the program only sees what is in the file when it starts.
			library.SaveLibrary(file);
		}

		public void Dispose()
		{
			h.Dispose();
		}

		static void Photo(string folder, string name, int width, int height, string date)
		{
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, name + ".jpg");
			using (Bitmap b = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(b))
					g.Clear(Color.FromArgb(width % 256, height % 256, 120));
				b.Save(path, ImageFormat.Jpeg);
			}
			// The write time is set after Save, because writing the file would otherwise stamp it
			// with the current time.
			File.SetLastWriteTime(path, DateTime.Parse(date));
		}

		static PhotoInfo Find(string name)
		{
			// This is a linear scan of the static photo list by bare file name; a missing name
			// returns null, and Tag would then throw on it.
			foreach (PhotoInfo p in Library.photoList.GetPhotoList)
				if (Path.GetFileNameWithoutExtension(p.Path) == name)
					return p;
			return null;
		}

		static void Tag(object label, params string[] names)
		{
			foreach (string name in names)
			{
				// The label's runtime type chooses between a person and a category; any other type
				// fails the cast to CategoryLabelInfo.
				if (label is PersonLabelInfo)
					Find(name).AddPerson((PersonLabelInfo)label, new PointF(0.2f, 0.2f));
				else
					Find(name).AddCategory((CategoryLabelInfo)label, new PointF(0.5f, 0.5f));
			}
		}

		T Get<T>(string field)
		{
			// The harness looks up a field of the main window by name; a wrong T throws
			// InvalidCastException.
			return (T)h[field];
		}

		/// <summary>
		/// The thumbnails shown, group by group: "Beach:b0,b1|Snow:s0". The program runs first for a
		/// while: its thumbnail thread walks the groups, and the next search must not change them meanwhile.
		/// </summary>
		string Shown()
		{
			ProgramHarness.Pump(200);
			List<string> groups = new List<string>();
			foreach (PMGroup g in h.Thumbnails)
			{
				List<string> names = new List<string>();
				foreach (PMImage i in g)
					names.Add(Path.GetFileNameWithoutExtension(i.Path));
				// Names stay in display order within each group and groups stay in display order,
				// so sort and group tests can compare the whole string.
				groups.Add(g.Title + ":" + string.Join(",", names.ToArray()));
			}
			return string.Join("|", groups.ToArray());
		}

		/// <summary>The photos shown, sorted by name, whatever the groups.</summary>
		string Photos()
		{
			ProgramHarness.Pump(200);
			List<string> names = new List<string>();
			foreach (PMGroup g in h.Thumbnails)
				foreach (PMImage i in g)
					names.Add(Path.GetFileNameWithoutExtension(i.Path));
			// Sorting removes any dependence on grouping or sort order, and no photos gives "".
			names.Sort();
			return string.Join(",", names.ToArray());
		}

		string Title(string panel)
		{
			// The program rewrites a panel's title with the active filter, for example "Folders
			// (Beach)", and writes just the bare name once the filter is cleared.
			return Get<SharpLibrary.WinControls.CollapsiblePanel>(panel).TitleText;
		}

		/// <summary>Puts the window on the screen and opens the Find tab's panels, as a user would to click in them.</summary>
		void OpenPanels()
		{
			// Moving the window to the top left keeps the list rows on screen, so Cursor.Position
			// in Tick points at them.
			h.Main.Location = new Point(0, 0);
			foreach (string panel in new string[] { "collapsiblePanelFolder", "collapsiblePanelPeople", "collapsiblePanelCategories", "collapsiblePanelYear", "collapsiblePanelMonth" })
				Get<SharpLibrary.WinControls.CollapsiblePanel>(panel).PanelState = SharpLibrary.WinControls.CollapsiblePanelState.Maximized;
			ProgramHarness.Pump(300);
		}

		/// <summary>A click on the item's row x pixels from the list's left edge, which ticks or unticks it.</summary>
		static void Tick(ListView list, ListViewItem item, int x)
		{
			// The cursor is placed first, because the program judges where the tick came from by
			// this position. Per the tests, x 10 falls in the check box column and x 80 does not.
			Cursor.Position = list.PointToScreen(new Point(x, item.Bounds.Y + item.Bounds.Height / 2));
			item.Checked = !item.Checked;
			ProgramHarness.Pump(200);
		}

		static ListViewItem Item(ListView list, string text)
		{
			foreach (ListViewItem i in list.Items)
				if (i.Text.Trim() == text)
					return i;
			throw new ArgumentException(text);
		}

		/// <summary>The row of a folder in the indexed Folders tree, opened down to it; null when it left the tree.</summary>
		TreeListViewItem Folder(string path)
		{
			TreeListViewFolder tree = Get<TreeListViewFolder>("treeListViewFolder");
			TreeListViewItem item = tree.FindTreeListViewItem(path);
			// Only a found row is expanded to; null means the folder is no longer indexed.
			if (item != null)
				tree.ExpandRootToNode(item);
			return item;
		}

		TreeListViewItem CategoryItem(string category, string value)
		{
			TreeListView tree = Get<TreeListView>("treeListViewCategory");
			// Only two levels are searched, top categories and their values, and each child's Tag
			// holds its CategoryLabelInfo.
			foreach (TreeListViewItem root in tree.Items)
				foreach (TreeListViewItem child in root.Items)
				{
					CategoryLabelInfo cli = (CategoryLabelInfo)child.Tag;
					if (cli.Category == category && cli.Value == value)
					{
						// The parent is expanded so the returned row is visible before the caller
						// ticks it.
						root.Expand();
						return child;
					}
				}
			throw new ArgumentException(value);
		}

		void Menu(string field)
		{
			// PerformClick raises the menu's Click, and the pump lets the search and thumbnail
			// reload run.
			Get<MenuItem>(field).PerformClick();
			ProgramHarness.Pump(200);
		}

		[Fact]
		public void TextSearchByEnterAndGoFindsEveryWordAndClearAllEmptiesTheResult()
		{
			h.Run(delegate
			{
				// The first start shows the saved folders' six unhidden photos; m1 is hidden.
				Assert.Equal("b0,b1,b2,m0,s0,s1", Photos());
				TextBox text = Get<TextBox>("txtSearch");

				// Enter in the box: the caption of s0.
				text.Text = "christmas";
				// The KeyDown handler is called directly by name with Enter, as a key press in the
				// box would.
				h.Call("txtSearch_KeyDown", text, new KeyEventArgs(Keys.Enter));
				Assert.Equal("s0", Photos());

				// Go: every word must occur, here a category name and a folder name.
				text.Text = "holiday beach";
				Get<Button>("btnSearch").PerformClick();
				// Only b0 has both words: it is in the Beach folder and in Events\Holiday. b2 is
				// at the beach but not on holiday, and s0 is on holiday but not at the beach.
				Assert.Equal("b0", Photos());
				// StartsWith is used because the title goes on listing every search folder.
				Assert.StartsWith("Folders (Beach OR Mountain", Title("collapsiblePanelFolder"));

				// Clear All: no filter and no text is left, and an empty search shows nothing.
				OpenPanels();
				Tick(Get<ListView>("listViewYear"), Item(Get<ListView>("listViewYear"), "2019"), 10);
				Get<Button>("btnResetSearch").PerformClick();
				Assert.Equal("", text.Text);
				Assert.Empty(Get<ListView>("listViewYear").CheckedItems);
				Assert.Empty(Get<TreeListView>("treeListViewFolder").CheckedItems);
				// After Clear All no filter or text is left, and the empty search shows no photos
				// at all.
				Assert.Equal("", Photos());
				Assert.Equal("Folders", Title("collapsiblePanelFolder"));
				Assert.Equal("Years", Title("collapsiblePanelYear"));
			}, file);
		}

		[Fact]
		public void FolderFilterFromTheIndexedTreeWithSubfoldersAndFromTheExplorerTreeThenClearFolders()
		{
			// Extra sits beside Beach and is never added to the library, so it can only be reached
			// through the explorer tree.
			string extra = Path.Combine(Path.GetDirectoryName(beach), "Extra");
			Photo(extra, "e0", 100, 100, "2021-01-01 12:00");
			h.Run(delegate
			{
				OpenPanels();
				CheckBox indexedOnly = Get<CheckBox>("checkShowIndexedFolders");
				indexedOnly.Checked = true;
				TreeListView tree = Get<TreeListView>("treeListViewFolder");
				Get<Button>("btnClearFolder").PerformClick();
				Assert.Empty(tree.CheckedItems);
				Assert.Equal("", Photos());

				// A tick on Mountain with "Select/Deselect Sub-folders" ticks Snow too.
				Get<CheckBox>("checkBoxSubfolders").Checked = true;
				TreeListViewItem item = Folder(mountain);
				item.Checked = true;
				Assert.Equal(2, tree.CheckedItems.Count);
				// m1 is in Mountain but hidden, so Mountain and Snow give three photos.
				Assert.Equal("m0,s0,s1", Photos());
				Assert.Equal("Folders (Snow OR Mountain)", Title("collapsiblePanelFolder"));

				// The explorer tree of the disk shows the same ticks; ticking a folder there indexes it.
				indexedOnly.Checked = false;
				ExplorerTreeFolder explorer = Get<ExplorerTreeFolder>("explorerTreeFolder");
				Assert.True(explorer.Visible);
				Assert.Equal(2, explorer.CheckedNodes.Count);
				// Ticking the photos folder and then finding it among CheckedNodes is how the test
				// reaches its node. UncheckFolder then takes the tick back, so only Mountain and
				// Snow stay ticked before Extra is added.
				explorer.CheckFolder(Path.GetDirectoryName(beach));
				TreeNode parent = null;
				foreach (TreeNode n in explorer.CheckedNodes)
					if (((TreeNodeData)n.Tag).GetPath() == Path.GetDirectoryName(beach))
						parent = n;
				explorer.UncheckFolder(parent);
				parent.Expand();
				TreeNode node = null;
				foreach (TreeNode n in parent.Nodes)
					if (n.Text == "Extra")
						node = n;
				// Ticking Extra both indexes it and adds e0 to the search, as the next two asserts
				// expect.
				node.Checked = true;
				Assert.Equal("e0,m0,s0,s1", Photos());
				Assert.NotNull(Folder(extra));

				Get<Button>("btnClearFolder").PerformClick();
				Assert.Empty(explorer.CheckedNodes);
				Assert.Equal("", Photos());
				Assert.Equal("Folders", Title("collapsiblePanelFolder"));
			}, file);
		}

		[Fact]
		public void UpdateIndexesNewFilesAndDropsVanishedOnesUnindexAsksAndCancelKeeps()
		{
			h.Run(delegate
			{
				Get<CheckBox>("checkShowIndexedFolders").Checked = true;
				TreeListView tree = Get<TreeListView>("treeListViewFolder");
				// b2 is deleted and b3 created on disk, and only then is the update run on the
				// selected Beach row.
				File.Delete(Path.Combine(beach, "b2.jpg"));
				Photo(beach, "b3", 100, 100, "2019-08-01 12:00");
				Folder(beach).Selected = true;
				Menu("menuItemAddImageFromFoldersAndSubfolders");
				Assert.NotNull(Library.photoList[Path.Combine(beach, "b3.jpg")]);
				Assert.Null(Library.photoList[Path.Combine(beach, "b2.jpg")]);
				Assert.Equal("b0,b1,b3,m0,s0,s1", Photos());

				// Unindex Mountain and its sub-folder: Cancel keeps them, OK drops them.
				tree.SelectedItems.Clear();
				Folder(mountain).Selected = true;
				// The harness answers the program's message boxes with this text and keeps each
				// message in Messages.
				h.MessageAnswer = delegate { return "Cancel"; };
				Menu("menuItemUnindexFoldersAndSubfolders");
				// The count is two because the Mountain selection also takes in Snow.
				Assert.Contains("2 selected folders will be unindexed", (string)h.Messages[h.Messages.Count - 1]);
				Assert.NotNull(Folder(snow));
				// Seven photos remain after Cancel: b0, b1, b3, m0, m1, s0 and s1.
				Assert.Equal(7, Library.photoList.Count);

				h.MessageAnswer = delegate { return "OK"; };
				Menu("menuItemUnindexFoldersAndSubfolders");
				Assert.Null(Folder(mountain));
				Assert.Null(Folder(snow));
				Assert.Null(Library.photoList[Path.Combine(snow, "s0.jpg")]);
				// OK drops m0, m1, s0 and s1, leaving b0, b1 and b3.
				Assert.Equal(3, Library.photoList.Count);
				Assert.Equal("b0,b1,b3", Photos());
				Assert.Equal("Folders (Beach)", Title("collapsiblePanelFolder"));
			}, file);
		}

		[Fact]
		public void PeopleAndCategoryFiltersAloneAndCombinedWithDefaultAndOr()
		{
			h.Run(delegate
			{
				OpenPanels();
				ListView people = Get<ListView>("lstSearchPeople");
				Tick(people, Item(people, "Ann"), 10);
				Assert.Equal("b0,b1,m0,s0", Photos());
				Tick(people, Item(people, "Bob"), 10);
				// The default joins people with And: Ann {b0,b1,m0,s0} and Bob {b1,s0} share b1
				// and s0.
				Assert.Equal("b1,s0", Photos());
				Assert.Contains(Title("collapsiblePanelPeople"), new[] { "People (Ann AND Bob)", "People (Bob AND Ann)" });
				Menu("menuItemDefaultPeopleSearchOr");
				// Or joins them into a union, and Bob's only other photo, m1, is hidden.
				Assert.Equal("b0,b1,m0,s0", Photos());
				Assert.Contains(" OR ", Title("collapsiblePanelPeople"));

				// Categories: the tick in the tree, And or Or; combined with the people filter.
				Tick(people, Item(people, "Bob"), 10);
				CategoryItem("Places", "Beach").Checked = true;
				// With Ann still ticked, Places\Beach {b0,b2} narrows the result to b0.
				Assert.Equal("b0", Photos());
				Tick(people, Item(people, "Ann"), 10);
				Assert.Equal("b0,b2", Photos());
				Assert.Equal("Categories (Beach)", Title("collapsiblePanelCategories"));
				Menu("menuItemDefaultCategorySearchAnd");
				CategoryItem("Events", "Holiday").Checked = true;
				// With And, Beach {b0,b2} and Holiday {b0,s0,s1} share only b0.
				Assert.Equal("b0", Photos());
				Menu("menuItemDefaultCategorySearchOr");
				Assert.Equal("b0,b2,s0,s1", Photos());
				Tick(people, Item(people, "Bob"), 10);
				// The Or of the categories, {b0,b2,s0,s1}, combined with Bob {b1,s0}, leaves s0.
				Assert.Equal("s0", Photos());
			}, file);
		}

		[Fact]
		public void YearAndMonthFiltersAndTheCheckBoxColumnRuleOfEachList()
		{
			h.Run(delegate
			{
				OpenPanels();
				ListView years = Get<ListView>("listViewYear"), months = Get<ListView>("listViewMonth"), people = Get<ListView>("lstSearchPeople");
				// Month names come from the current culture, so they match the text the list
				// shows.
				string june = new DateTime(2019, 6, 1).ToString("MMMM"), december = new DateTime(2020, 12, 1).ToString("MMMM");
				Tick(years, Item(years, "2020"), 10);
				Assert.Equal("m0,s0,s1", Photos());
				Tick(months, Item(months, december), 10);
				Assert.Equal("s0,s1", Photos());
				Tick(years, Item(years, "2019"), 10);
				Tick(months, Item(months, june), 10);
				// Years 2019 or 2020 combined with June or December match b0 and b1 (June 2019)
				// and s0 and s1. b2 (July) and m0 (March) drop out.
				Assert.Equal("b0,b1,s0,s1", Photos());
				Assert.Equal("Years (2020 OR 2019)", Title("collapsiblePanelYear"));

				// A tick from a click away from the check box column is taken back, and the
				// filter stays as it was.
				foreach (ListView list in new ListView[] { years, months, people })
				{
					// Each list's last row is tried at x 80, and both its tick and the shown
					// photos must come out unchanged.
					ListViewItem item = list.Items[list.Items.Count - 1];
					bool before = item.Checked;
					string shown = Photos();
					Tick(list, item, 80);
					Assert.Equal(before, item.Checked);
					Assert.Equal(shown, Photos());
				}
				Tick(years, Item(years, "2019"), 10);
				// Only 2020 stays ticked, and with June or December that leaves the December
				// photos.
				Assert.Equal("s0,s1", Photos());
			}, file);
		}

		[Fact]
		public void SortingAListByItsColumnHeaderIsKeptInTheWindowState()
		{
			// OnColumnClick is protected, so it is called by reflection to raise ColumnClick
			// without a mouse.
			MethodInfo click = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.Instance | BindingFlags.NonPublic);
			h.Run(delegate
			{
				ListView years = Get<ListView>("listViewYear"), people = Get<ListView>("lstSearchPeople");
				// The first click sorts ascending and the second descending, so 2020 comes first
				// and the header reads "Year(-)".
				click.Invoke(years, new object[] { new ColumnClickEventArgs(0) });
				click.Invoke(years, new object[] { new ColumnClickEventArgs(0) });
				Assert.Equal("2020", years.Items[0].Text.Trim());
				Assert.Equal("Year(-)", years.Columns[0].Text);
				click.Invoke(people, new object[] { new ColumnClickEventArgs(1) });
				Assert.Equal("Lee", people.Items[0].SubItems[1].Text.Trim());
				Assert.EndsWith("(+)", people.Columns[1].Text);
				click.Invoke(people, new object[] { new ColumnClickEventArgs(1) });
				Assert.Equal("Roe", people.Items[0].SubItems[1].Text.Trim());
			}, file);
			// This is reset as the constructor does, so the second start gets a fresh window,
			// which must restore the sorts from the saved window state.
			Globals.CurrentPhoto = null;
			h.Run(delegate
			{
				ListView years = Get<ListView>("listViewYear"), people = Get<ListView>("lstSearchPeople");
				Assert.Equal("2020", years.Items[0].Text.Trim());
				Assert.Equal("Roe", people.Items[0].SubItems[1].Text.Trim());
				Assert.EndsWith("(-)", people.Columns[1].Text);
			}, file);
		}

		[Fact]
		public void SortThumbnailsByEachOrderOfTheMenuTicksItAndNamesItOnTheButton()
		{
			// The items come in pairs, ascending then descending, in the menu's order. The counts
			// come from the constructor: people b2 0, b0 1, b1 2; categories b1 0, b2 1, b0 2.
			string[] beachOrder = {
				"b0,b1,b2", "b2,b1,b0",	// date
				"b0,b1,b2", "b2,b1,b0",	// file name
				"b2,b0,b1", "b1,b0,b2",	// number of people: 0, 1, 2
				"b1,b2,b0", "b0,b2,b1",	// number of categories: 0, 1, 2
				"b1,b2,b0", "b0,b2,b1" };	// aspect ratio: 0.6, 1, 2
			h.Run(delegate
			{
				Menu("menuItemGroupThumbnailsByFolder");
				// The aspect ratio sort reads the thumbnails' shapes: wait for them to be loaded.
				for (int n = 0; n < 50 && h.Thumbnails[0][0].AspectRatio == h.Thumbnails[0][1].AspectRatio; n++)
					ProgramHarness.Pump(100);
				MenuItem sortBy = Get<MenuItem>("menuItemSortThumbnailsBy");
				// The loop runs backwards, so the last click is item 0, date ascending, which is
				// what the button text checks.
				for (int i = beachOrder.Length - 1; i >= 0; i--)
				{
					sortBy.MenuItems[i].PerformClick();
					Assert.Contains("Beach:" + beachOrder[i], Shown());
					Assert.True(sortBy.MenuItems[i].Checked);
					Assert.True(Get<ContextMenu>("contextMenuSortBy").MenuItems[i].Checked);
					Assert.Single(Array.FindAll(new ArrayList(sortBy.MenuItems).ToArray(), m => ((MenuItem)m).Checked));
				}
				Assert.Equal("Sort by (Date +)", Get<Button>("buttonSortBy").Text);
			}, file);
		}

		[Fact]
		public void GroupThumbnailsByEachTypeOfTheMenu()
		{
			h.Run(delegate
			{
				Menu("menuItemSortByDateAsc");
				Menu("menuItemGroupThumbnailsByNone");
				// Grouping by None puts every photo into one group titled "Search Result".
				Assert.Equal("Search Result:b0,b1,b2,m0,s0,s1", Shown());
				Menu("menuItemGroupThumbnailsByFolder");
				Assert.Equal("Beach:b0,b1,b2|Mountain:m0|Snow:s0,s1", Shown());
				Assert.Equal("Group by (Folder)", Get<Button>("buttonGroupBy").Text);
				Menu("menuItemGroupThumbnailsByPeople");
				// b2 and s1 have no person, so they go into Remaining.
				Assert.Equal("Ann Lee:b0,b1,m0,s0|Bob Roe:b1,s0|Remaining:b2,s1", Shown());
				Menu("menuItemGroupThumbnailsByYear");
				Assert.Equal("2019:b0,b1,b2|2020:m0,s0,s1", Shown());
				Menu("menuItemGroupThumbnailsByMonth");
				// The four groups are June and July 2019 and March and December 2020.
				Assert.Equal(4, h.Thumbnails.Count);
				Assert.True(Get<MenuItem>("menuItemGroupThumbnailsByMonth").Checked);

				// Category itself, before its submenu is filled: each top category is a group (Events
				// and Places start on the same day, in either order).
				Menu("menuItemGroupThumbnailsByCategory");
				string[] groups = Shown().Split('|');
				// Events and Places have the same earliest photo, b0, so their order is free and
				// the groups are sorted before comparing.
				Array.Sort(groups, StringComparer.Ordinal);
				Assert.Equal("Events:b0,s0,s1|Places:b0,b2,m0,s0|Remaining:b1", string.Join("|", groups));
				Assert.True(Get<MenuItem>("menuItemGroupThumbnailsByCategory").Checked);
				Assert.Equal("Group by (Category)", Get<Button>("buttonGroupBy").Text);

				// Category: the submenu lists the top categories when it opens.
				MenuItem category = Get<MenuItem>("menuItemGroupThumbnailsByCategory");
				// Raising Popup on the parent menu fills the Category submenu, one item for each
				// top category: Events and Places.
				typeof(MenuItem).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Get<MenuItem>("menuItemGroupThumbnailsBy"), new object[] { EventArgs.Empty });
				Assert.Equal(2, category.MenuItems.Count);
				foreach (MenuItem m in category.MenuItems)
					if (m.Text == "Places")
						m.PerformClick();
				ProgramHarness.Pump(100);
				// Remaining holds b1, which has no category, and s1, which has only Holiday; the
				// program places it between the two Places groups.
				Assert.Equal("Places:Beach:b0,b2|Remaining:b1,s1|Places:Hills:m0,s0", Shown());
				Assert.Equal("Group by (Places)", Get<Button>("buttonGroupBy").Text);
				Assert.False(Get<MenuItem>("menuItemGroupThumbnailsByMonth").Checked);
			}, file);
		}

		[Fact]
		public void SortGroupsFollowTheThumbnailSortUnlessEnhancedSortingIsOn()
		{
			h.Run(delegate
			{
				Menu("menuItemGroupThumbnailsByFolder");
				Menu("menuItemSortByFileNameDsc");
				// With enhanced sorting off, a file name sort also orders the groups by title,
				// descending here.
				Assert.Equal("Snow:s1,s0|Mountain:m0|Beach:b2,b1,b0", Shown());
				Assert.True(Get<MenuItem>("menuItemSortGroupByTitleDsc").Checked);
				Assert.False(Get<Button>("buttonSortGroupBy").Visible);

				Menu("menuItemEnhancedSorting");
				Assert.True(Get<Button>("buttonSortGroupBy").Visible);
				Menu("menuItemSortGroupByNOPAsc");
				// NOP ascending puts Mountain, with its single shown photo, first.
				Assert.StartsWith("Mountain:m0|Snow:", Shown());
				Assert.Equal("Sort groups by (NOP +)", Get<Button>("buttonSortGroupBy").Text);
				Menu("menuItemSortByDateAsc");
				// With enhanced sorting on, changing the thumbnail sort leaves the group order
				// alone.
				Assert.StartsWith("Mountain:m0|Snow:s0,s1|Beach:b0,b1,b2", Shown());
				Menu("menuItemSortGroupByStartingDateDsc");
				// By starting date descending the order is Snow (December 2020), Mountain (March
				// 2020), then Beach (2019).
				Assert.StartsWith("Snow:s0,s1|Mountain:m0|Beach:", Shown());
				Assert.True(Get<ContextMenu>("contextMenuSortGroupBy").MenuItems[1].Checked);
			}, file);
		}

		[Fact]
		public void ShowAllUnhiddenRepresentativeOrFavouritePhotosAndSwitchToRepresentativeAboveTheThreshold()
		{
			h.Run(delegate
			{
				NeoPhotoMesaState state = h.Main.GetNeoPhotoMesaState();
				TextBox header = Get<TextBox>("lblThumbnailsPanel");
				Menu("menuItemShowAllPhotos");
				Assert.Equal("b0,b1,b2,m0,m1,s0,s1", Photos());
				// All Photos includes the hidden m1, so the count is seven.
				Assert.StartsWith("Thumbnails (All Photos): 7 Photos", header.Text);
				Menu("menuItemShowFavoritePhotosOnly");
				Assert.Equal("b0", Photos());
				Menu("menuItemShowRepresentativePhotos");
				Assert.Equal("b0,b1,b2,m0,s0,s1", Photos());
				Assert.True(h.Thumbnails.RepresentativeImageMode);
				Menu("menuItemShowUnhiddenPhotos");
				Assert.False(h.Thumbnails.RepresentativeImageMode);
				// Unhidden must be the last ticked of the four, so Representative and Favourite
				// are unticked.
				Assert.Equal(1, new ArrayList(new bool[] { Get<MenuItem>("menuItemShowAllPhotos").Checked, Get<MenuItem>("menuItemShowUnhiddenPhotos").Checked,
					Get<MenuItem>("menuItemShowRepresentativePhotos").Checked, Get<MenuItem>("menuItemShowFavoritePhotosOnly").Checked }).LastIndexOf(true));

				// Above the threshold a search switches to representative photos, a choice from
				// the menu does not.
				state.ShowRepresentativeThreshold = 5;
				Menu("menuItemShowAllPhotos");
				Assert.Empty(h.Messages);
				Get<Button>("btnSearch").PerformClick();
				Assert.Contains("greater than 5", (string)Assert.Single(h.Messages));
				Assert.Equal(2, state.ThumbnailShowPhotosOption);
				Assert.True(Get<MenuItem>("menuItemShowRepresentativePhotos").Checked);
				Assert.False(Get<MenuItem>("menuItemShowAllPhotos").Checked);
				Assert.True(h.Thumbnails.RepresentativeImageMode);
			}, file);
		}
	}
}
