/*
 * Shows the disk folders as a tree with check boxes and reads each folder's subfolders only when
 * its node is expanded or searched. Each real node carries a TreeNodeData tag with its folder
 * path, while unread nodes hold a tagless placeholder child. The checkingInCode flag wraps every
 * check made in code, so OnAfterCheck passes only user checks on to handlers. Hover and selection
 * are painted through node BackColor, and CheckFolder(string) walks down the tree by path prefix,
 * reading and expanding each level on the way.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// The folders of the disks as a tree with check boxes. A node's folders are read when it is
	/// first expanded. Checks made through the methods below do not raise AfterCheck, because the
	/// form calls them from its own AfterCheck handler.
	/// </summary>
	public class ExplorerTreeFolder : TreeView
	{
		private Color hotTrackingBackColor = Color.Empty;
		private Color selectedItemColor = Color.Empty;
		private TreeNode hotNode;
		/// <summary>
		/// Set only while SetChecked assigns Checked; the finally block clears it even if that
		/// assignment throws.
		/// </summary>
		private bool checkingInCode = false;

		public ExplorerTreeFolder()
		{
			foreach (string drive in Environment.GetLogicalDrives())
			{
				Nodes.Add(CreateNode(drive, drive));
			}
		}

		public Color HotTrackingBackColor
		{
			get { return hotTrackingBackColor; }
			set { hotTrackingBackColor = value; }
		}

		public Color SelectedItemColor
		{
			get { return selectedItemColor; }
			set { selectedItemColor = value; }
		}

		/// <summary>
		/// Every checked node read so far.
		/// </summary>
		public ArrayList CheckedNodes
		{
			get
			{
				ArrayList list = new ArrayList();
				// Only nodes already read are visited, and placeholders are skipped because their
				// Tag is null.
				CollectChecked(Nodes, list);
				return list;
			}
		}

		public void CheckFolder(TreeNode node)
		{
			SetChecked(node, true);
		}

		public void CheckFolderWithSubfolders(TreeNode node)
		{
			// Reads the whole subtree from disk first so that every subfolder exists as a node to
			// check.
			LoadAll(node);
			SetCheckedWithSubfolders(node, true);
		}

		public void UncheckFolder(TreeNode node)
		{
			SetChecked(node, false);
		}

		public void UncheckFolderWithSubfolders(TreeNode node)
		{
			SetCheckedWithSubfolders(node, false);
		}

		public void UnCheckFolders()
		{
			// CheckedNodes builds a new list, so unchecking inside the loop does not change what
			// is being iterated.
			foreach (TreeNode node in CheckedNodes)
				SetChecked(node, false);
		}

		/// <summary>
		/// Expands the tree down to the folder of the given path and checks it.
		/// </summary>
		public void CheckFolder(string path)
		{
			TreeNodeCollection nodes = Nodes;
			TreeNode found = null;
			bool descended = true;
			// Each pass scans one level and stops on an exact, case-insensitive match or descends
			// into the node whose path contains the target. For "C:\Photos\2010", the root "C:"
			// descends, then "C:\Photos" descends, then "C:\Photos\2010" matches.
			while (descended)
			{
				descended = false;
				foreach (TreeNode node in nodes)
				{
					TreeNodeData data = node.Tag as TreeNodeData;
					if (data == null)
						continue;
					string nodePath = data.GetPath();
					if (String.Compare(nodePath, path, true) == 0)
					{
						found = node;
						break;
					}
					if (IsParentOf(nodePath, path))
					{
						// The children must exist now to be scanned; the BeforeExpand raised by
						// Expand then finds them loaded and leaves them alone.
						LoadChildren(node);
						node.Expand();
						nodes = node.Nodes;
						descended = true;
						break;
					}
				}
				if (found != null)
					break;
			}
			if (found != null)
			{
				SetChecked(found, true);
				found.EnsureVisible();
			}
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			// Loads before the base call so that BeforeExpand handlers already see the real
			// subfolders.
			LoadChildren(e.Node);
			base.OnBeforeExpand(e);
		}

		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			if (!checkingInCode)
				base.OnAfterCheck(e);
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			// Resets only nodes painted in the selection colour, so a hover colour on another node
			// stays.
			foreach (TreeNode node in AllLoaded(Nodes))
				if (node != e.Node && node.BackColor == selectedItemColor)
					node.BackColor = Color.Empty;
			if (e.Node != null)
				e.Node.BackColor = selectedItemColor;
			base.OnAfterSelect(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			TreeNode node = GetNodeAt(e.X, e.Y);
			if (node != hotNode)
			{
				// The TreeView check skips a node that has left the tree, for example after
				// LoadChildren cleared its parent.
				if (hotNode != null && hotNode.TreeView == this)
					hotNode.BackColor = (hotNode == SelectedNode) ? selectedItemColor : Color.Empty;
				hotNode = node;
				if (hotNode != null && hotNode != SelectedNode)
					hotNode.BackColor = hotTrackingBackColor;
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (hotNode != null && hotNode.TreeView == this)
				hotNode.BackColor = (hotNode == SelectedNode) ? selectedItemColor : Color.Empty;
			hotNode = null;
			base.OnMouseLeave(e);
		}

		private static TreeNode CreateNode(string text, string path)
		{
			TreeNode node = new TreeNode(text);
			node.Tag = new TreeNodeData(path);
			// A placeholder child (no Tag) shows the expand sign until the folders are read.
			node.Nodes.Add(new TreeNode(""));
			return node;
		}

		private static bool IsLoaded(TreeNode node)
		{
			// A folder with no subfolders has zero children and counts as loaded. So does a folder
			// whose listing failed, because its placeholder was already cleared and it is not read
			// again.
			return !(node.Nodes.Count == 1 && node.Nodes[0].Tag == null);
		}

		private void LoadChildren(TreeNode node)
		{
			if (IsLoaded(node))
				return;
			node.Nodes.Clear();
			TreeNodeData data = (TreeNodeData)node.Tag;
			string[] folders;
			try
			{
				folders = Directory.GetDirectories(data.FullPath);
			}
			catch (Exception)
			{
				return;
			}
			Array.Sort(folders);
			foreach (string folder in folders)
			{
				TreeNode child = CreateNode(Path.GetFileName(folder), folder);
				node.Nodes.Add(child);
			}
		}

		private void LoadAll(TreeNode node)
		{
			LoadChildren(node);
			foreach (TreeNode child in node.Nodes)
				LoadAll(child);
		}

		private void SetChecked(TreeNode node, bool value)
		{
			// A tagless node is a placeholder and is never checked.
			if (node == null || node.Tag == null)
				return;
			checkingInCode = true;
			try
			{
				node.Checked = value;
			}
			finally
			{
				checkingInCode = false;
			}
		}

		private void SetCheckedWithSubfolders(TreeNode node, bool value)
		{
			SetChecked(node, value);
			// Recurses only through nodes already read; placeholders below unread folders fall
			// through the Tag test.
			if (node != null)
				foreach (TreeNode child in node.Nodes)
					SetCheckedWithSubfolders(child, value);
		}

		private static void CollectChecked(TreeNodeCollection nodes, ArrayList list)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Tag != null && node.Checked)
					list.Add(node);
				CollectChecked(node.Nodes, list);
			}
		}

		private static ArrayList AllLoaded(TreeNodeCollection nodes)
		{
			ArrayList list = new ArrayList();
			foreach (TreeNode node in nodes)
			{
				list.Add(node);
				list.AddRange(AllLoaded(node.Nodes));
			}
			return list;
		}

		private static bool IsParentOf(string parent, string path)
		{
			// The trailing separator stops "C:\Photo" from matching "C:\Photos2"; the second test
			// repeats the comparison with '/' turned into '\'.
			string prefix = parent.EndsWith("\\") || parent.EndsWith("/") ? parent : parent + Path.DirectorySeparatorChar;
			string alt = prefix.Replace('/', '\\');
			return path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
				|| path.Replace('/', '\\').StartsWith(alt, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// The Tag of every ExplorerTreeFolder node: the folder it stands for.
	/// </summary>
	public class TreeNodeData
	{
		private string path;

		public TreeNodeData(string path)
		{
			this.path = path;
		}

		internal string FullPath
		{
			get { return path; }
		}

		/// <summary>
		/// The folder's full path without a trailing backslash, as the library keys folders.
		/// </summary>
		public string GetPath()
		{
			// "C:\Photos\" gives "C:\Photos"; a path made only of backslashes would trim to empty,
			// so it is returned unchanged.
			string trimmed = path.TrimEnd('\\');
			return (trimmed.Length > 0) ? trimmed : path;
		}
	}
}
