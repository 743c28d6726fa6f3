// Stands in for the outside TreeListView control (class System.Windows.Forms.TreeListView): a
// ListView in Details view that shows a tree as rows. Column 0 shows the check box, the indentation
// of the row's level, the expand glyph, the small image and the text; the other columns are the
// item's subitems. Only the rows of expanded branches are in the base ListView; the whole tree is
// kept in the items' own collections (Items holds the roots).
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms
{
	public enum CheckBoxesTypes { None, Simple }

	public class TreeListViewEventArgs : EventArgs
	{
		private TreeListViewItem item;
		public TreeListViewEventArgs(TreeListViewItem item) { this.item = item; }
		public TreeListViewItem Item { get { return item; } }
	}

	public class TreeListViewCancelEventArgs : CancelEventArgs
	{
		private TreeListViewItem item;
		public TreeListViewCancelEventArgs(TreeListViewItem item) { this.item = item; }
		public TreeListViewItem Item { get { return item; } }
	}

	public class TreeListView : ListView
	{
		private const int LevelIndent = 16;
		private const int CheckWidth = 18;
		private TreeListViewItemCollection items;
		private CheckBoxesTypes checkBoxes = CheckBoxesTypes.None;
		private bool reverting;

		public TreeListView()
		{
			items = new TreeListViewItemCollection(this, null);
			View = View.Details;
			FullRowSelect = true;
			OwnerDraw = true;
		}

		/// <summary>The root items; their children are in each item's Items.</summary>
		public new TreeListViewItemCollection Items { get { return items; } }

		/// <summary>Simple shows a check box on every row.</summary>
		public new CheckBoxesTypes CheckBoxes
		{
			get { return checkBoxes; }
			set
			{
				checkBoxes = value;
				base.CheckBoxes = value != CheckBoxesTypes.None;
			}
		}

		/// <summary>Every checked item of the tree, shown or inside a collapsed branch, in tree order.</summary>
		public new ICollection CheckedItems
		{
			get
			{
				ArrayList result = new ArrayList();
				AddChecked(items, result);
				return result;
			}
		}

		private static void AddChecked(TreeListViewItemCollection list, ArrayList result)
		{
			foreach (TreeListViewItem item in list)
			{
				if (item.Checked)
					result.Add(item);
				AddChecked(item.Items, result);
			}
		}

		/// <summary>The item shown in the given row (the index of ItemCheckEventArgs), or null.</summary>
		public TreeListViewItem GetTreeListViewItemFromIndex(int index)
		{
			if (index < 0 || index >= base.Items.Count)
				return null;
			return base.Items[index] as TreeListViewItem;
		}

		protected virtual void OnBeforeExpand(TreeListViewCancelEventArgs e)
		{
		}

		protected virtual void OnAfterExpand(TreeListViewEventArgs e)
		{
		}

		/// <summary>Number of rows the item takes when shown: itself and its expanded descendants.</summary>
		internal static int RowCount(TreeListViewItem item)
		{
			int n = 1;
			if (item.IsExpanded)
				foreach (TreeListViewItem child in item.Items)
					n += RowCount(child);
			return n;
		}

		/// <summary>Shows the item, and its expanded descendants, from the given row on.</summary>
		internal void InsertRows(ref int row, TreeListViewItem item)
		{
			base.Items.Insert(row++, item);
			if (item.IsExpanded)
				foreach (TreeListViewItem child in item.Items)
					InsertRows(ref row, child);
		}

		internal void RemoveRows(int row, int count)
		{
			BeginUpdate();
			for (int i = 0; i < count; i++)
				base.Items.RemoveAt(row);
			EndUpdate();
		}

		internal void ClearRows()
		{
			base.Items.Clear();
		}

		/// <summary>Inserts the child rows of a shown item, between OnBeforeExpand and OnAfterExpand.</summary>
		internal bool ExpandItem(TreeListViewItem item)
		{
			TreeListViewCancelEventArgs e = new TreeListViewCancelEventArgs(item);
			OnBeforeExpand(e);
			if (e.Cancel)
			{
				// OnAfterExpand still runs, so that whatever OnBeforeExpand began is ended.
				OnAfterExpand(new TreeListViewEventArgs(item));
				return false;
			}
			if (item.ListView == this)
			{
				BeginUpdate();
				int row = item.Index + 1;
				foreach (TreeListViewItem child in item.Items)
					InsertRows(ref row, child);
				EndUpdate();
			}
			OnAfterExpand(new TreeListViewEventArgs(item));
			return true;
		}

		private Rectangle GlyphRect(TreeListViewItem item)
		{
			Rectangle r = item.GetBounds(ItemBoundsPortion.Entire);
			int x = r.X + (base.CheckBoxes ? CheckWidth : 2) + item.Level * LevelIndent;
			return new Rectangle(x, r.Y, LevelIndent, r.Height);
		}

		private void Toggle(TreeListViewItem item)
		{
			if (item == null || item.Items.Count == 0)
				return;
			if (item.IsExpanded)
				item.Collapse();
			else
				item.Expand();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			TreeListViewItem item = GetItemAt(e.X, e.Y) as TreeListViewItem;
			if (item != null && e.Button == MouseButtons.Left && e.Clicks == 1 && GlyphRect(item).Contains(e.X, e.Y))
				Toggle(item);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			Point p = PointToClient(Cursor.Position);
			TreeListViewItem item = GetItemAt(p.X, p.Y) as TreeListViewItem;
			if (item != null && !GlyphRect(item).Contains(p))
				Toggle(item);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			TreeListViewItem item = FocusedItem as TreeListViewItem;
			if (item != null)
			{
				bool open = item.IsExpanded && item.Items.Count > 0;
				if ((e.KeyCode == Keys.Right || e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus) && !open && item.Items.Count > 0)
				{
					item.Expand();
					e.Handled = true;
				}
				else if ((e.KeyCode == Keys.Left || e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus) && open)
				{
					item.Collapse();
					e.Handled = true;
				}
				else if (e.KeyCode == Keys.Left && item.Parent != null)
				{
					// Left on a closed item goes to its parent, as in a tree view.
					SelectedItems.Clear();
					item.Parent.Selected = true;
					item.Parent.Focused = true;
					item.Parent.EnsureVisible();
					e.Handled = true;
				}
			}
			if (!e.Handled)
				base.OnKeyDown(e);
		}

		/// <summary>
		/// A double-click on a row opens or closes it; the check box changes only when it is itself
		/// clicked (or from the keyboard or code), so the check toggle of the double-click is undone.
		/// </summary>
		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			TreeListViewItem item = GetTreeListViewItemFromIndex(ice.Index);
			if (item != null && Control.MouseButtons != MouseButtons.None)
			{
				Point p = PointToClient(Cursor.Position);
				Rectangle r = item.GetBounds(ItemBoundsPortion.Entire);
				if (r.Contains(p) && p.X >= r.X + CheckWidth)
				{
					ice.NewValue = ice.CurrentValue;
					// Mono's ListView sets the new value all the same: put the old one back afterwards.
					bool keep = ice.CurrentValue == CheckState.Checked;
					BeginInvoke((MethodInvoker)delegate
					{
						if (item.Checked == keep)
							return;
						reverting = true;
						item.Checked = keep;
						reverting = false;
					});
					return;
				}
			}
			if (!reverting)
				base.OnItemCheck(ice);
		}

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
			base.OnDrawColumnHeader(e);
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			TreeListViewItem item = e.Item as TreeListViewItem;
			if (item == null)
			{
				e.DrawDefault = true;
				base.OnDrawSubItem(e);
				return;
			}
			Graphics g = e.Graphics;
			Rectangle b = e.Bounds;
			if (e.ColumnIndex == 0)
				b.Width = e.Header.Width;
			bool selected = item.Selected && (Focused || !HideSelection);
			Color fore = selected ? SystemColors.HighlightText : item.ForeColor;
			using (Brush back = new SolidBrush(selected ? SystemColors.Highlight : item.BackColor))
				g.FillRectangle(back, b);
			if (e.ColumnIndex > 0)
			{
				TextRenderer.DrawText(g, e.SubItem.Text, item.Font, b, fore,
					TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
				return;
			}
			int x = b.X + 2;
			if (base.CheckBoxes)
			{
				ControlPaint.DrawCheckBox(g, x, b.Y + (b.Height - 13) / 2, 13, 13, item.Checked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
				x = b.X + CheckWidth;
			}
			x += item.Level * LevelIndent;
			if (item.Items.Count > 0)
			{
				Rectangle box = new Rectangle(x + 3, b.Y + (b.Height - 9) / 2, 8, 8);
				using (Pen pen = new Pen(fore))
				{
					g.DrawRectangle(pen, box);
					g.DrawLine(pen, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
					if (!item.IsExpanded)
						g.DrawLine(pen, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
				}
			}
			x += LevelIndent;
			if (SmallImageList != null)
			{
				if (item.ImageIndex >= 0 && item.ImageIndex < SmallImageList.Images.Count)
					SmallImageList.Draw(g, x, b.Y + (b.Height - SmallImageList.ImageSize.Height) / 2, item.ImageIndex);
				x += SmallImageList.ImageSize.Width + 2;
			}
			Rectangle text = new Rectangle(x, b.Y, Math.Max(0, b.Right - x), b.Height);
			TextRenderer.DrawText(g, item.Text, item.Font, text, fore,
				TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
		}
	}

	public class TreeListViewItem : ListViewItem
	{
		/// <summary>A number the program keeps per item (the photos of a folder).</summary>
		public int count;

		private TreeListViewItemCollection items;
		internal TreeListViewItem parent;
		internal TreeListView tree;
		private bool expanded;

		public TreeListViewItem(string text) : base(text)
		{
			items = new TreeListViewItemCollection(null, this);
		}

		public TreeListViewItemCollection Items { get { return items; } }

		/// <summary>The item this one is a child of; null for a root.</summary>
		public TreeListViewItem Parent { get { return parent; } }

		internal bool IsExpanded { get { return expanded; } }

		/// <summary>Depth in the tree: 0 for a root.</summary>
		internal int Level { get { return parent == null ? 0 : parent.Level + 1; } }

		/// <summary>The control the item's tree belongs to, whether or not its row is shown.</summary>
		internal TreeListView Tree { get { return parent != null ? parent.Tree : tree; } }

		/// <summary>
		/// Opens the item: its children are shown under it when the item itself is shown, or as soon
		/// as its ancestors are opened.
		/// </summary>
		public void Expand()
		{
			if (expanded)
				return;
			expanded = true;
			TreeListView tlv = Tree;
			if (tlv != null && !tlv.ExpandItem(this))
				expanded = false;
			if (ListView != null)
				ListView.Invalidate(Bounds);
		}

		internal void Collapse()
		{
			if (!expanded)
				return;
			TreeListView tlv = ListView as TreeListView;
			int rows = TreeListView.RowCount(this) - 1;
			expanded = false;
			if (tlv != null)
			{
				tlv.RemoveRows(Index + 1, rows);
				tlv.Invalidate(Bounds);
			}
		}
	}

	/// <summary>The roots of a TreeListView, or the children of a TreeListViewItem.</summary>
	public class TreeListViewItemCollection : CollectionBase
	{
		private TreeListView ownerTree;
		private TreeListViewItem ownerItem;

		internal TreeListViewItemCollection(TreeListView ownerTree, TreeListViewItem ownerItem)
		{
			this.ownerTree = ownerTree;
			this.ownerItem = ownerItem;
		}

		public TreeListViewItem this[int index] { get { return (TreeListViewItem)List[index]; } }

		public int Add(TreeListViewItem item) { return List.Add(item); }

		public void Remove(TreeListViewItem item) { List.Remove(item); }

		/// <summary>The control showing this collection's items as rows, or null while they are hidden.</summary>
		private TreeListView ShownIn()
		{
			if (ownerTree != null)
				return ownerTree;
			if (ownerItem.IsExpanded)
				return ownerItem.ListView as TreeListView;
			return null;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			TreeListViewItem item = (TreeListViewItem)value;
			item.parent = ownerItem;
			item.tree = ownerTree;
			TreeListView tlv = ShownIn();
			if (tlv == null)
				return;
			int row;
			if (index > 0)
				row = this[index - 1].Index + TreeListView.RowCount(this[index - 1]);
			else
				row = ownerItem == null ? 0 : ownerItem.Index + 1;
			tlv.InsertRows(ref row, item);
			if (ownerItem != null)
				tlv.Invalidate(ownerItem.Bounds);
		}

		protected override void OnRemove(int index, object value)
		{
			TreeListViewItem item = (TreeListViewItem)value;
			TreeListView tlv = item.ListView as TreeListView;
			if (tlv != null)
				tlv.RemoveRows(item.Index, TreeListView.RowCount(item));
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			TreeListViewItem item = (TreeListViewItem)value;
			item.parent = null;
			item.tree = null;
		}

		protected override void OnClear()
		{
			if (ownerTree != null)
				ownerTree.ClearRows();
			for (int i = Count - 1; i >= 0; i--)
			{
				if (ownerTree == null)
					OnRemove(i, this[i]);
				OnRemoveComplete(i, this[i]);
			}
		}
	}
}
