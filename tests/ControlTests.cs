using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Fenrofen.PhotoMesaControl;
using Xunit;

namespace NeoPhotoMesa.Tests
{
	/// <summary>
	/// The thumbnail control as FrmPhotoMesa.InitializePanels creates it and
	/// ShowSearchResults fills it: groups of photos made here, input given to its canvas.
	/// </summary>
	public class ControlTests : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "pm-control-" + Guid.NewGuid().ToString("N"));
		static readonly Color[][] Colors = {
			new Color[] { Color.Red, Color.Lime, Color.Blue, Color.Yellow },
			new Color[] { Color.Magenta, Color.Cyan, Color.Black } };

		Form form;
		PMControl pm;
		int focusChanges, hiresLoaded, hiresUnloaded;

		public ControlTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			// Animations still running (ANIMATION_TIME 500 ms) end before the control shuts down.
			if (form != null)
				Pump(700);
			if (pm != null)
				pm.Shutdown();
			if (form != null)
				form.Dispose();
			try { Directory.Delete(folder, true); } catch (IOException) { }
		}

		/// <summary>The image utility of the program's kind: photos named "rot90" are turned.</summary>
		class Orientations : PMImageUtil
		{
			public Image GetEXIFThumb(string path) { return null; }
			public PMOrientation GetOrientation(string path) { return path.Contains("rot90") ? PMOrientation.ROTATE90 : PMOrientation.NORMAL; }
		}

		class ByPath : IComparer
		{
			public int Compare(object a, object b) { return string.Compare(((PMImage)a).Path, ((PMImage)b).Path); }
		}

		string Photo(string name, int width, int height, Color left, Color right)
		{
			string path = Path.Combine(folder, name + ".jpg");
			using (Bitmap b = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(b))
				{
					g.Clear(left);
					using (SolidBrush brush = new SolidBrush(right))
						g.FillRectangle(brush, width / 2, 0, width - width / 2, height);
				}
				b.Save(path, ImageFormat.Jpeg);
			}
			// Photos older than their thumbnails, as a library's are.
			File.SetLastWriteTime(path, DateTime.Now.AddHours(-1));
			return path;
		}

		/// <summary>PMControl in a panel of a shown form, set up as InitializePanels does.</summary>
		void Show(int width, int height)
		{
			form = new Form();
			form.ClientSize = new Size(width, height);
			Panel panel = new Panel();
			panel.Dock = DockStyle.Fill;
			form.Controls.Add(panel);
			pm = new PMControl();
			pm.Parent = panel;
			pm.Dock = DockStyle.Fill;
			pm.BackColor = Color.FromArgb(255, 255, 220);
			panel.Controls.Add(pm);
			pm.FocusImageChanged += delegate { focusChanges++; };
			pm.HiresImageChanged += delegate(object sender, ImageEventArgs e) {
				if (e.Level == -1) hiresLoaded++; else hiresUnloaded++;
			};
			pm.ImageUtil = new Orientations();
			pm.ResizeContents();
			panel.Resize += delegate { pm.ResizeContents(); };
			form.Show();
			Pump(300);
		}

		/// <summary>One group per colour list, filled as ShowSearchResults fills the control.</summary>
		PMImage[][] AddGroups(Color[][] colors)
		{
			PMImage[][] images = new PMImage[colors.Length][];
			pm.BeginUpdate();
			for (int gi = 0; gi < colors.Length; gi++)
			{
				PMGroup group = new PMGroup(pm, "Group " + gi);
				group.Comparer = new ByPath();
				group.ShowRepImages = false;
				images[gi] = new PMImage[colors[gi].Length];
				for (int i = 0; i < colors[gi].Length; i++)
				{
					images[gi][i] = new PMImage(pm, Photo("g" + gi + "_" + i, 160, 120, colors[gi][i], colors[gi][i]));
					group.AddImage(images[gi][i]);
				}
				group.Sort();
				pm.AddGroup(group);
			}
			pm.EndUpdate();
			return images;
		}

		static void Pump(int ms)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < ms)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		static bool PumpUntil(Func<bool> done, int ms)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.ElapsedMilliseconds > ms)
					return false;
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}

		static RectangleF ImageBounds(PMImage image)
		{
			return (RectangleF)typeof(PMImage).GetProperty("ImageBounds", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(image, null);
		}

		static RectangleF GroupBounds(PMGroup group)
		{
			return (RectangleF)typeof(PMGroup).GetProperty("Bounds", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(group, null);
		}

		/// <summary>The part of the scene the canvas shows.</summary>
		RectangleF View()
		{
			object camera = Canvas.GetType().GetProperty("Camera").GetValue(Canvas, null);
			return (RectangleF)camera.GetType().GetProperty("ViewBounds").GetValue(camera, null);
		}

		/// <summary>Rendered pixels in the rectangle that are near the colour.</summary>
		int Count(Rectangle r, Color color)
		{
			int n = 0;
			using (Bitmap b = Render())
				for (int y = r.Top; y < r.Bottom; y++)
					for (int x = r.Left; x < r.Right; x++)
						if (Near(b.GetPixel(x, y), color))
							n++;
			return n;
		}

		static Control Find(Control parent, string typeName)
		{
			foreach (Control c in parent.Controls)
			{
				if (c.GetType().Name == typeName)
					return c;
				Control found = Find(c, typeName);
				if (found != null)
					return found;
			}
			return null;
		}

		Control Canvas { get { return Find(pm, "PCanvas"); } }

		Bitmap Render()
		{
			Control canvas = Canvas;
			Bitmap b = new Bitmap(canvas.Width, canvas.Height);
			canvas.DrawToBitmap(b, new Rectangle(0, 0, canvas.Width, canvas.Height));
			return b;
		}

		static bool Near(Color a, Color b)
		{
			return Math.Abs(a.R - b.R) < 40 && Math.Abs(a.G - b.G) < 40 && Math.Abs(a.B - b.B) < 40;
		}

		/// <summary>Every photo's colour at the middle of where the layout puts the photo (home view: scene = canvas pixels).</summary>
		bool ShowsAll(PMImage[][] images)
		{
			using (Bitmap b = Render())
			{
				for (int gi = 0; gi < images.Length; gi++)
					for (int i = 0; i < images[gi].Length; i++)
					{
						RectangleF r = ImageBounds(images[gi][i]);
						int x = (int)(r.X + r.Width / 2), y = (int)(r.Y + r.Height / 2);
						if (r.Width < 10 || x >= b.Width || y >= b.Height || !Near(b.GetPixel(x, y), Colors[gi][i]))
							return false;
					}
			}
			return true;
		}

		float Share(Color color)
		{
			int n = 0, all = 0;
			using (Bitmap b = Render())
				for (int y = 0; y < b.Height; y += 4)
					for (int x = 0; x < b.Width; x += 4, all++)
						if (Near(b.GetPixel(x, y), color))
							n++;
			return (float)n / all;
		}

		void Input(string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { e.GetType() }, null)
				.Invoke(Canvas, new object[] { e });
		}

		PointF Middle(PMImage image)
		{
			RectangleF r = ImageBounds(image);
			return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
		}

		void Move(PointF p, MouseButtons button)
		{
			Input("OnMouseMove", new MouseEventArgs(button, 0, (int)p.X, (int)p.Y, 0));
		}

		void Click(PointF p)
		{
			Move(p, MouseButtons.None);
			Input("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0));
			Input("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0));
		}

		/// <summary>
		/// Holds Shift down for Control.ModifierKeys, which Mono answers from its X11 keyboard's
		/// key table (VK_SHIFT is 0x10).
		/// </summary>
		static void Shift(bool down)
		{
			Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
			object keyboard = x11.GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
			keys[0x10] = down ? (byte)0x80 : (byte)0;
		}

		[Fact]
		public void GroupsShowTheirPhotosAndAClickZoomsInOnOneWhichEscapeZoomsOutOf()
		{
			Show(800, 600);
			PMImage[][] images = AddGroups(Colors);
			Assert.True(PumpUntil(() => ShowsAll(images), 20000), "thumbnails shown where the tree map puts them");

			Assert.True(Share(Color.Blue) < 0.15f);
			Click(Middle(images[0][2]));
			Pump(1200);
			Assert.True(Share(Color.Blue) > 0.4f, "zoomed in on the clicked photo");
			Assert.True(PumpUntil(() => hiresLoaded == hiresUnloaded + 1, 10000), "its full-size bitmap loaded");

			Input("OnKeyDown", new KeyEventArgs(Keys.Escape));
			Assert.True(PumpUntil(() => ShowsAll(images), 5000), "Escape shows all groups again");
			Assert.True(PumpUntil(() => hiresUnloaded == hiresLoaded, 5000), "the full-size bitmap dropped");

			// A right-click with all groups in view has nothing to zoom out of; the pointer comes back.
			Pump(700);
			PointF p = Middle(images[1][0]);
			Move(p, MouseButtons.None);
			Input("OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, (int)p.X, (int)p.Y, 0));
			Input("OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, (int)p.X, (int)p.Y, 0));
			Assert.Same(pm.NavCursor, pm.Cursor);

			// A bar set again with a value above 100 fills at most its frame, half the photo's width.
			RectangleF red = ImageBounds(images[0][0]);
			images[0][0].AddBar(1, Color.Blue, 50);
			images[0][0].AddBar(1, Color.Blue, 300);
			Assert.True(Count(new Rectangle((int)(red.X + red.Width / 4), (int)red.Y + 3, 1, 1), Color.Blue) == 1, "the bar is drawn");
			Assert.True(Count(new Rectangle((int)(red.X + red.Width * 3 / 4), (int)red.Y + 3, 1, 1), Color.Blue) == 0, "the bar stays in its frame");

			// The group's title under it, taken away and given again, shows again.
			PMGroup group = images[0][0].ParentGroup;
			RectangleF g = GroupBounds(group);
			Rectangle strip = new Rectangle((int)g.X, (int)g.Bottom - 20, (int)g.Width, 20);
			pm.SelectedGroup = null;
			int title = Count(strip, Color.Black);
			group.Title = null;
			Assert.True(Count(strip, Color.Black) < title - 10, "no title");
			group.Title = "Group 0";
			Assert.Equal(title, Count(strip, Color.Black));

			// A title bar over the group is drawn in the selected colour while the group is selected,
			// and shows again when it was cleared and set anew.
			Rectangle corner = new Rectangle((int)g.X + 3, (int)g.Y + 2, 1, 1);
			Color selected = Color.FromArgb(0, 99, 220);
			pm.SelectedGroup = group;
			group.TitleBar = "Bar";
			Assert.Equal(1, Count(corner, selected));
			group.TitleBar = null;
			Assert.Equal(0, Count(corner, selected));
			group.TitleBar = "Bar";
			Assert.Equal(1, Count(corner, selected));

			// Over a group of many photos with titles the indicator takes a block of them; a click
			// zooms to that block, centred on the photo under the mouse.
			pm.RemoveAllGroups();
			PMImage[] grid = AddGroups(new Color[][] { new Color[36] })[0];
			foreach (PMImage image in grid)
			{
				image.ShortTitle = "photo";
				image.TitleVisible = true;
			}
			PMImage inner = Array.Find(grid, image => image.GridPosition == new Point(1, 1));
			PropertyInfo level = typeof(PMImage).GetProperty("ThumbLevel", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.True(PumpUntil(() => Array.TrueForAll(grid, image => (int)level.GetValue(image, null) >= 0), 20000), "thumbnails shown");
			Move(Middle(inner), MouseButtons.None);
			Click(Middle(inner));
			Pump(1200);
			RectangleF view = View();
			Assert.True(Math.Abs(view.X + view.Width / 2 - Middle(inner).X) < 1, "centred on the photo");
		}

		[Fact]
		public void ShiftClickAndShiftMarqueeSelectImagesAndMoveTheFocus()
		{
			Show(800, 600);
			PMImage[][] images = AddGroups(Colors);
			Assert.True(PumpUntil(() => ShowsAll(images), 20000));
			Shift(true);
			try
			{
				Click(Middle(images[0][0]));
				Click(Middle(images[1][1]));
				PMImageList clicked = pm.SelectedImages;
				Assert.Equal(2, clicked.Count);
				Assert.Same(images[0][0], clicked[0]);
				Assert.Same(images[1][1], clicked[1]);
				Assert.Same(images[1][1], pm.FocusImage);
				Assert.Equal(2, focusChanges);

				// Shift-click on the background clears, then a marquee from the top-left corner
				// of the first group's grid over its first two photos selects them.
				RectangleF a = ImageBounds(images[0][0]), b = ImageBounds(images[0][1]);
				PointF start = new PointF(a.X - 8, a.Y - 8);
				Click(start);
				Assert.Empty(pm.SelectedImages);
				Input("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, (int)start.X, (int)start.Y, 0));
				for (int i = 1; i <= 10; i++)
					Move(new PointF(start.X + i * (b.Right - start.X) / 10, start.Y + i * (b.Bottom - start.Y) / 10), MouseButtons.Left);
				Input("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, (int)b.Right, (int)b.Bottom, 0));
			}
			finally
			{
				Shift(false);
			}
			PMImageList selected = pm.SelectedImages;
			Assert.Equal(2, selected.Count);
			Assert.True(selected.Contains(images[0][0]) && selected.Contains(images[0][1]));
			Assert.Equal(4, focusChanges);
		}

		[Fact]
		public void ColumnLayoutPlacesImagesInRowsOfCellsSizedByMagnification()
		{
			Show(640, 480);
			Color[] ten = new Color[10];
			for (int i = 0; i < ten.Length; i++)
				ten[i] = Color.FromArgb(20 * i, 100, 200);
			PMImage[] images = AddGroups(new Color[][] { ten })[0];
			pm.LayoutStyle = PMControl.LayoutStyles.Column;

			float[] heights = new float[2];
			for (int m = 0; m < 2; m++)
			{
				float magnification = m + 1;
				pm.Magnification = magnification;
				// Cells DEFAULT_THUMB_DISPLAY_WIDTH (100) times the magnification wide, beside the scroll bar.
				int perRow = (int)((pm.Width - pm.VScrollBar.Width) / (100 * magnification));
				for (int i = 0; i < images.Length; i++)
				{
					Assert.Equal(new Point(i % perRow, i / perRow), images[i].GridPosition);
					RectangleF r = ImageBounds(images[i]);
					if (i % perRow > 0)
					{
						Assert.Equal(ImageBounds(images[i - 1]).Y, r.Y, 1);
						Assert.True(r.X > ImageBounds(images[i - 1]).Right);
					}
					if (i >= perRow)
						Assert.True(r.Y > ImageBounds(images[i - perRow]).Bottom);
				}
				heights[m] = ImageBounds(images[0]).Height;
			}
			Assert.True(heights[1] > 1.5f * heights[0]);
		}

		[Fact]
		public void ThumbnailsAreMadeAtFourLevelsTurnedByTheImageUtilAndRemoveThumbDropsThem()
		{
			pm = new PMControl();
			pm.ImageUtil = new Orientations();
			// Left half red, right half blue; turned a quarter clockwise the red half is on top.
			PMImage image = new PMImage(pm, Photo("rot90", 300, 150, Color.Red, Color.Blue));
			int needed = 0;
			image.ImageNeeded += delegate { needed++; };
			// Inside an update the thumbnail thread is not asked to run, so only the calls below
			// touch the cache.
			pm.BeginUpdate();
			PMGroup group = new PMGroup(pm, "g");
			group.AddImage(image);
			pm.AddGroup(group);

			image.CreateThumbs();
			foreach (int width in new int[] { 50, 100, 200, 400 })
			{
				using (Bitmap thumb = (Bitmap)image.GetThumb(width))
				{
					Assert.Equal(width, thumb.Height);
					Assert.Equal(width / 2, thumb.Width);
					Assert.True(Near(thumb.GetPixel(thumb.Width / 2, thumb.Height / 4), Color.Red));
					Assert.True(Near(thumb.GetPixel(thumb.Width / 2, thumb.Height * 3 / 4), Color.Blue));
				}
			}
			Assert.Equal(0, needed);

			pm.RemoveThumb(image.Path);
			using (Image thumb = image.GetThumb(50))
				Assert.NotNull(thumb);
			Assert.Equal(1, needed);

			// A photo whose path gives only the second level asks for a better one when a larger
			// thumbnail is wanted, also with its own levels already made.
			PMImage small = new PMImage(pm, Photo("small", 300, 150, Color.Red, Color.Blue));
			small.SetPath(small.Path, 1);
			int asked = 0;
			small.ImageNeeded += delegate { asked++; };
			group.AddImage(small);
			small.CreateThumbs();
			using (Image thumb = small.GetThumb(400))
				Assert.NotNull(thumb);
			Assert.Equal(1, asked);

			// Thumbnails made under a culture with other date separators and day-half names keep
			// a date that reads back under another culture.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			object manager = typeof(PMControl).GetField("thumbnailManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pm);
			ThumbnailDB db = (ThumbnailDB)manager.GetType().GetProperty("ThumbnailDB", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager, null);
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				image.CreateThumbs();
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				Assert.True(Math.Abs((db.GetLastModTime(image.Path, 0) - DateTime.Now).TotalMinutes) < 1);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}
