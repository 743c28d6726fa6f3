using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Atalasoft.Imaging;
using Atalasoft.Imaging.Metadata;
using SharpLibrary.WinControls;
using Xunit;

namespace NeoPhotoMesa.Tests
{
	/// <summary>Rules of the replacements under stubs/ that the program's jobs rest on.</summary>
	public class ExternalsRulesTests
	{
		// Folder search: the ItemCheck handler maps the row to its item, and builds the search from
		// CheckedItems, which must hold checks made inside collapsed folders.
		[Fact]
		public void TreeListView_ChecksInCollapsedFoldersAndRowsOfExpandedOnes()
		{
			TreeListView tree = new TreeListView();
			tree.CheckBoxes = CheckBoxesTypes.Simple;
			TreeListViewItem c = new TreeListViewItem("C:"), photos = new TreeListViewItem("Photos"), y2020 = new TreeListViewItem("2020");
			tree.Items.Add(c);
			c.Items.Add(photos);
			photos.Items.Add(y2020);
			y2020.Checked = true;
			Assert.Equal(new object[] { y2020 }, new ArrayList(tree.CheckedItems).ToArray());

			// Expanding bottom-up (as ExpandRootToNode does) shows every level once the root opens.
			photos.Expand();
			c.Expand();
			Assert.Same(y2020, tree.GetTreeListViewItemFromIndex(2));

			List<TreeListViewItem> raised = new List<TreeListViewItem>();
			tree.ItemCheck += delegate(object s, ItemCheckEventArgs e) { raised.Add(tree.GetTreeListViewItemFromIndex(e.Index)); };
			photos.Checked = true;
			Assert.Equal(new[] { photos }, raised);

			c.Items.Remove(photos);
			Assert.Null(tree.GetTreeListViewItemFromIndex(1));
			Assert.Empty(tree.CheckedItems);
		}

		// Window state: a panel is saved as open when PanelState == Maximized, and its height is
		// restored by setting Size before PanelState.
		[Fact]
		public void CollapsiblePanel_StateNamesAndRestoredHeight()
		{
			CollapsibleBar bar = new CollapsibleBar();
			CollapsiblePanel a = new CollapsiblePanel(), b = new CollapsiblePanel();
			bar.Panels.AddRange(new CollapsiblePanel[] { a, b });
			Assert.True(bar.Controls.Contains(a) && bar.Controls.Contains(b));

			a.PanelState = CollapsiblePanelState.Collapsed;
			a.Size = new Size(200, 180);
			Assert.Equal(0, a.Height);
			Assert.Equal(CollapsiblePanelState.Minimized, a.PanelState);
			a.PanelState = CollapsiblePanelState.Maximized;
			Assert.Equal(180, a.Height);
			Assert.Equal(CollapsiblePanelState.Expanded, a.PanelState);
			Assert.True(b.Top >= a.Bottom + 25);
		}

		// Preferences: the spacing labels follow the sliders through ValueChange.
		[Fact]
		public void HSkinnedSlider_RaisesValueChange()
		{
			HSkinnedSlider slider = new HSkinnedSlider();
			slider.Maximum = 50;
			int raised = 0;
			slider.ValueChange += delegate { raised++; };
			slider.Value = 20;
			Assert.Equal(1, raised);
		}

		// Photo panel text and EXIF thumbnails: readable values, the thumbnail handed over before
		// ParseFromImage returns, the file left closed; no EXIF or no image gives no tag and no throw.
		[Fact]
		public void ExifParser_ReadsTagsAndThumbnail()
		{
			string dir = Path.Combine(Path.GetTempPath(), "exif-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				string photo = Path.Combine(dir, "photo.jpg");
				File.WriteAllBytes(photo, ExifJpeg(Jpeg(16, 12)));
				ExifParser parser = new ExifParser();
				Size thumb = Size.Empty;
				parser.ThumbnailCallback = delegate(object s, ImageStreamEventArgs e) { thumb = new Bitmap(e.Stream).Size; };
				Dictionary<string, string> tags = new Dictionary<string, string>();
				foreach (ExifTag tag in parser.ParseFromImage(photo, 0))
					tags[tag.Description] = tag.Data.ToString();
				Assert.Equal(new Size(16, 12), thumb);
				Assert.Equal("TestCam", tags["Make"]);
				Assert.Equal("1/125", tags["Exposure Time"]);
				File.Delete(photo);

				string plain = Path.Combine(dir, "plain.png");
				using (Bitmap bmp = new Bitmap(8, 8))
					bmp.Save(plain, ImageFormat.Png);
				File.WriteAllText(Path.Combine(dir, "broken.jpg"), "not an image");
				foreach (string name in new[] { "plain.png", "broken.jpg", "missing.jpg" })
					Assert.Empty(new ExifParser().ParseFromImage(Path.Combine(dir, name)));
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		private static byte[] Jpeg(int w, int h)
		{
			using (Bitmap b = new Bitmap(w, h))
			using (MemoryStream ms = new MemoryStream())
			{
				b.Save(ms, ImageFormat.Jpeg);
				return ms.ToArray();
			}
		}

		/// <summary>A JPEG with an EXIF block: Make, ExposureTime 1/125 and an embedded thumbnail.</summary>
		private static byte[] ExifJpeg(byte[] thumb)
		{
			List<byte> t = new List<byte>();
			Action<int> u16 = v => { t.Add((byte)v); t.Add((byte)(v >> 8)); };
			Action<int> u32 = v => { u16(v & 0xFFFF); u16((v >> 16) & 0xFFFF); };
			Action<int, int, int, int> entry = (tag, type, n, val) => { u16(tag); u16(type); u32(n); u32(val); };
			// TIFF header; IFD0 at 8 (Make at 38, Exif IFD at 46); rational at 64; IFD1 at 72; thumbnail at 102.
			t.AddRange(new byte[] { (byte)'I', (byte)'I', 42, 0 });
			u32(8);
			u16(2); entry(0x010F, 2, 8, 38); entry(0x8769, 4, 1, 46); u32(72);
			foreach (char ch in "TestCam\0") t.Add((byte)ch);
			u16(1); entry(0x829A, 5, 1, 64); u32(0);
			u32(1); u32(125);
			u16(2); entry(0x0201, 4, 1, 102); entry(0x0202, 4, 1, thumb.Length); u32(0);
			t.AddRange(thumb);
			byte[] main = Jpeg(64, 48);
			List<byte> f = new List<byte> { 0xFF, 0xD8, 0xFF, 0xE1, (byte)((t.Count + 8) >> 8), (byte)(t.Count + 8) };
			foreach (char ch in "Exif\0\0") f.Add((byte)ch);
			f.AddRange(t);
			for (int i = 2; i < main.Length; i++)
				f.Add(main[i]);
			return f.ToArray();
		}
	}
}
