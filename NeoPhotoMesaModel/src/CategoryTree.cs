using System;
using System.Collections;
using System.Windows.Forms;

namespace NeoPhotoMesaModel
{
	/// <summary>
	/// The category tree of a library. Each node's Tag is its CategoryLabelInfo; a root node holds
	/// a category name ("Root:") and the nodes below it the parts of the value ("Root:Sub\Sub2").
	/// </summary>
	public class CategoryTree : TreeView
	{
		public event CategoryAddedEventHandler CategoryAdded;
		public event CategoryRemovedEventHandler CategoryRemoved;
		public event CategoryUpdatedEventHandler CategoryUpdated;
		public event CLIUpdatedEventHandler CLIUpdated;

		// While set, check changes come from CheckCategory/UnCheck and do not reach the
		// BeforeCheck/AfterCheck handlers.
		private bool checkByFunction = false;

		public CategoryTree()
		{
			this.ImageList = Model.CategoryColors.ImageListCategory;
		}

		/// <summary>
		/// Number of categories, roots and sub-categories together.
		/// </summary>
		public int Count
		{
			get { return GetCategoryList().Count; }
		}

		/// <summary>
		/// Creates the root and every missing node of value (split on "\"), raising CategoryAdded
		/// for each new one, parents first. Returns the category of the last node.
		/// </summary>
		public CategoryLabelInfo AddCategory(string category, string value, bool mutuallyExclusive)
		{
			TreeNode node = null;
			foreach (TreeNode tn in Nodes)
			{
				if (((CategoryLabelInfo)tn.Tag).Category == category)
				{
					node = tn;
					break;
				}
			}
			if (node == null)
			{
				node = NewNode(new CategoryLabelInfo(category, ""), Model.CategoryColors.GetCategoryColorIndex(category));
				Nodes.Add(node);
				OnCategoryAdded(new CategoryListEventArgs((CategoryLabelInfo)node.Tag));
			}
			if (value == null || value == "")
				return (CategoryLabelInfo)node.Tag;

			string path = "";
			foreach (string part in value.Split('\\'))
			{
				path = (path == "") ? part : path + "\\" + part;
				TreeNode child = null;
				foreach (TreeNode tn in node.Nodes)
				{
					if (((CategoryLabelInfo)tn.Tag).Value == path)
					{
						child = tn;
						break;
					}
				}
				if (child == null)
				{
					child = NewNode(new CategoryLabelInfo(category, path), node.ImageIndex);
					node.Nodes.Add(child);
					OnCategoryAdded(new CategoryListEventArgs((CategoryLabelInfo)child.Tag));
				}
				node = child;
			}
			return (CategoryLabelInfo)node.Tag;
		}

		private TreeNode NewNode(CategoryLabelInfo cli, int imageIndex)
		{
			TreeNode node = new TreeNode(cli.Text, imageIndex, imageIndex);
			node.Tag = cli;
			cli.node = node;
			return node;
		}

		public TreeNode FindTreeNode(string fullName)
		{
			foreach (TreeNode node in AllNodes(Nodes))
			{
				if (((CategoryLabelInfo)node.Tag).FullName == fullName)
					return node;
			}
			return null;
		}

		public CategoryLabelInfo FindCategory(string fullName)
		{
			TreeNode node = FindTreeNode(fullName);
			return node == null ? null : (CategoryLabelInfo)node.Tag;
		}

		/// <summary>
		/// Every category, each parent before its children.
		/// </summary>
		public ICollection GetCategoryList()
		{
			ArrayList list = new ArrayList();
			foreach (TreeNode node in AllNodes(Nodes))
				list.Add(node.Tag);
			return list;
		}

		private ArrayList AllNodes(TreeNodeCollection nodes)
		{
			ArrayList list = new ArrayList();
			foreach (TreeNode node in nodes)
			{
				list.Add(node);
				list.AddRange(AllNodes(node.Nodes));
			}
			return list;
		}

		/// <summary>
		/// Removes every category without raising events; the colours of the old roots are freed.
		/// </summary>
		public void Clear()
		{
			Nodes.Clear();
			Model.CategoryColors.UpdateCategoryColors(Nodes);
		}

		/// <summary>
		/// Removes the category's node with its sub-tree and raises CategoryRemoved for each
		/// category that went; a removed root's colour is freed.
		/// </summary>
		public void RemoveCategory(CategoryLabelInfo cli)
		{
			ArrayList removed = AllNodes(cli.node.Nodes);
			removed.Insert(0, cli.node);
			cli.node.Remove();
			Model.CategoryColors.UpdateCategoryColors(Nodes);
			foreach (TreeNode node in removed)
			{
				CategoryLabelInfo c = (CategoryLabelInfo)node.Tag;
				c.node = null;
				OnCategoryRemoved(new CategoryListEventArgs(c));
			}
		}

		/// <summary>
		/// Renames a node after a label edit: the names of the node and of its sub-tree change, then
		/// CategoryUpdated (with the former full name) and CLIUpdated are raised for each.
		/// </summary>
		public void ChangeCategoryNode(TreeNode node, string text)
		{
			CategoryLabelInfo cli = (CategoryLabelInfo)node.Tag;
			ArrayList nodes = AllNodes(node.Nodes);
			nodes.Insert(0, node);
			string[] oldNames = new string[nodes.Count];
			for (int i = 0; i < nodes.Count; i++)
				oldNames[i] = ((CategoryLabelInfo)((TreeNode)nodes[i]).Tag).FullName;

			if (node.Parent == null)
			{
				Model.CategoryColors.UpdateCategoryColor(cli.Category, text);
				foreach (TreeNode tn in nodes)
					((CategoryLabelInfo)tn.Tag).Category = text;
			}
			else
			{
				string parentValue = ((CategoryLabelInfo)node.Parent.Tag).Value;
				string oldValue = cli.Value;
				string newValue = (parentValue == "") ? text : parentValue + "\\" + text;
				foreach (TreeNode tn in nodes)
				{
					CategoryLabelInfo c = (CategoryLabelInfo)tn.Tag;
					c.Value = newValue + c.Value.Substring(oldValue.Length);
				}
			}
			node.Text = text;

			for (int i = 0; i < nodes.Count; i++)
			{
				CategoryLabelInfo c = (CategoryLabelInfo)((TreeNode)nodes[i]).Tag;
				OnCategoryUpdated(new CategoryListEventArgs(c, oldNames[i], c.Text));
				OnCLIUpdated(new CategoryListEventArgs(c));
			}
		}

		/// <summary>
		/// True when a sibling of node other than node itself already has the text label.
		/// </summary>
		public bool IsSameNodeName(TreeNode node, string label)
		{
			if (label == null)
				return false;
			TreeNodeCollection siblings = (node.Parent == null) ? Nodes : node.Parent.Nodes;
			foreach (TreeNode tn in siblings)
			{
				if (tn != node && tn.Text == label)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Moves node with its sub-tree below the node of dest; the moved categories take dest's
		/// root and path, and CLIUpdated is raised for each. A move below itself, one of its own
		/// descendants, or next to a sibling of the same name does nothing.
		/// </summary>
		public void MoveCategoryTo(TreeNode node, CategoryLabelInfo dest)
		{
			for (TreeNode tn = dest.node; tn != null; tn = tn.Parent)
			{
				if (tn == node)
					return;
			}
			foreach (TreeNode tn in dest.node.Nodes)
			{
				if (tn.Text == node.Text)
					return;
			}

			ArrayList nodes = AllNodes(node.Nodes);
			nodes.Insert(0, node);
			// The part of each value below node's parent is kept; a moved root keeps its name as
			// the first part.
			string oldValue = (node.Parent == null || ((CategoryLabelInfo)node.Parent.Tag).Value == "") ? "" : ((CategoryLabelInfo)node.Parent.Tag).Value + "\\";
			string newValue = (dest.Value == "") ? "" : dest.Value + "\\";
			foreach (TreeNode tn in nodes)
			{
				CategoryLabelInfo c = (CategoryLabelInfo)tn.Tag;
				string rest = (node.Parent == null) ? ((c.Value == "") ? c.Category : c.Category + "\\" + c.Value) : c.Value.Substring(oldValue.Length);
				c.Category = dest.Category;
				c.Value = newValue + rest;
				tn.ImageIndex = dest.node.ImageIndex;
				tn.SelectedImageIndex = dest.node.ImageIndex;
			}
			node.Remove();
			dest.node.Nodes.Add(node);
			Model.CategoryColors.UpdateCategoryColors(Nodes);
			foreach (TreeNode tn in nodes)
				OnCLIUpdated(new CategoryListEventArgs((CategoryLabelInfo)tn.Tag));
		}

		/// <summary>
		/// Sets the check mark of the category's node without running the AfterCheck handlers.
		/// </summary>
		public void CheckCategory(CategoryLabelInfo cli, bool check)
		{
			// A removed category has no node: its photos raise CategoryRemoved after its removal.
			if (cli.node == null)
				return;
			checkByFunction = true;
			try
			{
				cli.node.Checked = check;
			}
			finally
			{
				checkByFunction = false;
			}
		}

		/// <summary>
		/// Clears every check mark without running the AfterCheck handlers.
		/// </summary>
		public void UnCheck()
		{
			checkByFunction = true;
			try
			{
				foreach (TreeNode node in AllNodes(Nodes))
					node.Checked = false;
			}
			finally
			{
				checkByFunction = false;
			}
		}

		protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
		{
			if (!checkByFunction)
				base.OnBeforeCheck(e);
		}

		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			if (!checkByFunction)
				base.OnAfterCheck(e);
		}

		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			((CategoryLabelInfo)e.Node.Tag).Expanded = true;
			base.OnAfterExpand(e);
		}

		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			((CategoryLabelInfo)e.Node.Tag).Expanded = false;
			base.OnAfterCollapse(e);
		}

		protected virtual void OnCategoryAdded(CategoryListEventArgs e)
		{
			if (CategoryAdded != null)
				CategoryAdded(this, e);
		}

		protected virtual void OnCategoryRemoved(CategoryListEventArgs e)
		{
			if (CategoryRemoved != null)
				CategoryRemoved(this, e);
		}

		protected virtual void OnCategoryUpdated(CategoryListEventArgs e)
		{
			if (CategoryUpdated != null)
				CategoryUpdated(this, e);
		}

		protected virtual void OnCLIUpdated(CategoryListEventArgs e)
		{
			if (CLIUpdated != null)
				CLIUpdated(this, e);
		}
	}
}
