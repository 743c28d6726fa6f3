/*
 * Shows photo categories as a checkable tree with a count column, built from full names of the
 * form "Category:Sub\Sub2". categoryList maps each added full name to its tree item. Intermediate
 * nodes created on the way to a subcategory stay untagged and unkeyed until a category with that
 * name is added. Counts are stored as right-aligned text in the second column: they are either
 * recomputed from each category's own Count, or rebuilt per search by resetting to zero and
 * incrementing along the ancestor chain. The ItemCheckByFunction flag keeps check changes made by
 * code, and those made during expansion, from reaching the base check handling.
 */
using System;
using System.Windows.Forms;
using NeoPhotoMesaModel;

namespace NeoPhotoMesaView
{
	public class TreeListViewCategory : TreeListView
	{
		/// <summary>
		/// Keys are CategoryLabelInfo.FullName values; values are the TreeListViewItem for that
		/// name, whose Tag holds the CategoryLabelInfo.
		/// </summary>
		private System.Collections.Hashtable categoryList = new System.Collections.Hashtable();
		
		/// <summary>
		/// While true, OnItemCheck skips the base call; it is set around programmatic checks and
		/// from OnBeforeExpand until OnAfterExpand.
		/// </summary>
		private bool ItemCheckByFunction = false;

		/// <summary>
		/// Counts keyed categories only, not untagged intermediate nodes.
		/// </summary>
		public int Count
		{
			get{ return categoryList.Count; }
		}

		public TreeListViewCategory()
		{
			SmallImageList = Model.CategoryColors.ImageListCategory;
		}

		public void ClearAll()
		{
			Items.Clear();
			categoryList.Clear();			
		}

		/// <summary>
		/// A null tree leaves the current items untouched; otherwise the view is rebuilt from
		/// scratch in the order GetCategoryList returns.
		/// </summary>
		public void Initialize(CategoryTree tvCategory)
		{
			if( tvCategory!=null )
			{
				Items.Clear();
				categoryList.Clear();
				foreach(CategoryLabelInfo CLI in tvCategory.GetCategoryList())
				{
					AddCategory( CLI );
				}
			}
		}//Initialize
		
		/// <summary>
		/// With full false, every node's count drops to 0 so counts can be accumulated afresh; with
		/// full true, the totals are recomputed from the categories instead.
		/// </summary>
		public void ResetCount(bool full)
		{
			if( full )
			{
				CountCategory();
				return;
			}
			foreach( TreeListViewItem tlvi in this.Items )
			{
				tlvi.SubItems[1].Text = String.Format("{0,5}", 0);
				ResetChildCount( tlvi );
			}
		}//ResetCount
		
		private void ResetChildCount(TreeListViewItem tlvi)
		{
			foreach( TreeListViewItem t in tlvi.Items )
			{
				t.SubItems[1].Text = String.Format("{0,5}", 0);
				ResetChildCount( t );
			}
		}//ResetChildCount
	
		/// <summary>
		/// Root totals are written here and CountChildCategory writes every deeper node. Example: a
		/// root with Count 2 and one child with Count 3 shows 3 on the child and 5 on the root.
		/// </summary>
		public void CountCategory()
		{
			int count = 0;
			foreach( TreeListViewItem tlvi in this.Items )
			{
				count = CountChildCategory( tlvi );
				tlvi.SubItems[1].Text = String.Format("{0,5}", count);
			}
		}//CountCategory

		/// <summary>
		/// Each photo adds 1 to every category it carries and to all ancestors of that category, so
		/// a photo tagged with both a subcategory and its parent adds 2 to the parent.
		/// </summary>
		public void UpdateSearchCategoryCount(System.Collections.ICollection photolist)
		{
			ResetCount(false);
			foreach( PhotoInfo pi in photolist )
			{
				if( pi.GetCategoriesCount > 0 )
					CountCategory( pi.GetCategories );
			}
		}

		/// <summary>
		/// Writes each child's subtotal and returns the parent's; a node created only as the parent
		/// of a subcategory has no CategoryLabelInfo and counts its descendants only.
		/// </summary>
		private int CountChildCategory(TreeListViewItem parent)
		{
			// _count accumulates this node's total; count holds one child's subtotal.
			int _count = 0, count = 0;

			if( parent!=null )
			{
				CategoryLabelInfo cli = (CategoryLabelInfo) parent.Tag;
				
				if( cli!=null )
					_count = cli.Count;
				
				foreach( TreeListViewItem tlvi in parent.Items )
				{
					count = CountChildCategory( tlvi );
					tlvi.SubItems[1].Text = String.Format("{0,5}", count);
					_count += count;
				}//foreach
			}//if
			return _count;
		}//CountChildCategory

		/// <summary>
		/// A full name already present only has its item's Tag replaced, so the item keeps its
		/// place in the tree; a full name without exactly one colon creates nothing and is not
		/// keyed.
		/// </summary>
		public void AddCategory(CategoryLabelInfo CLI)
		{	
			if( CLI!=null )
			{
				TreeListViewItem tlvi = null;
				if( !categoryList.ContainsKey(CLI.FullName) )
				{
					//create for the first time
					tlvi = CreateTreeListViewItem( CLI.FullName );
					if( tlvi!=null )
					{
						tlvi.Tag = CLI;
						categoryList.Add( CLI.FullName, tlvi );
					}
				}
				else
				{
					tlvi = (TreeListViewItem) categoryList[ CLI.FullName ];
					if( tlvi!=null )
					{
						tlvi.Tag = CLI;
						categoryList[ CLI.FullName ] = tlvi;
					}
				}
			}
		}//AddCategory

		/// <summary>
		/// Example: "Places:Europe\Paris" finds or creates the root "Places", hands {"Europe",
		/// "Paris"} to AddCategoryListViewItem and returns the Paris item. "Places:" returns the
		/// root itself. An empty name, or one with no colon or more than one, returns null. Roots
		/// are matched by exact, case-sensitive Text.
		/// </summary>
		private TreeListViewItem CreateTreeListViewItem(string Name)
		{
			TreeListViewItem t_node;
			
			if( Name!="" )
			{
				char[] sepColon = {':'};
				string[] naddr = Name.Split( sepColon );
				if ( naddr.Length == 2 )
				{
					string catName = naddr[ 0 ];
					t_node = null;
					foreach( TreeListViewItem tlvi in this.Items ) //find match
					{
						if ( tlvi.Text == catName )
						{
							t_node = tlvi;
							break;
						}
					}//foreach

					if( t_node == null ) //no match, create one
					{
						t_node = new TreeListViewItem( catName );
						t_node.SubItems.Add( String.Format("{0,5}", 0) );
						// Only roots take a color from their name; descendants copy their parent's
						// image index.
						t_node.ImageIndex = Model.CategoryColors.GetCategoryColorIndex( catName );
						Items.Add ( t_node );
					}

					if ( naddr[ 1 ] == "" )
						return t_node;

					char[] sepBkSlash = {'\\'};
					string[] subAddr = naddr[ 1 ].Split( sepBkSlash );
					return AddCategoryListViewItem ( t_node, subAddr, catName );
				}//if
			}//if

			return null;

		}//CreateTreeListViewItem

		private TreeListViewItem AddCategoryListViewItem(TreeListViewItem StartNode, string[] SubCategories, string CategoryName)
		{
			int i;
			TreeListViewItem t_node;
			TreeListViewItem t_baseNode = StartNode;

			if ( t_baseNode == null || SubCategories == null )
				return null; //no such base node
		
			for (i=0; i<=SubCategories.Length-1; i++)
			{
				CategoryName = CategoryName + "\\" + SubCategories[i]; //for categoryList usage

				//if no match, create
				t_node = t_baseNode;
				// t_node keeps the node from before the search; if no child's Text matched,
				// t_baseNode is unchanged, and a new child is created and descended into.
				foreach( TreeListViewItem tlvi in t_baseNode.Items ) //find the match subcategory
				{
					if ( tlvi.Text == SubCategories[i] )
					{
						t_baseNode = tlvi;
						break;
					}
				}//foreach
				if ( t_node == t_baseNode ) //no match, create one
				{
					TreeListViewItem tlvi = new TreeListViewItem( SubCategories[i] );
					tlvi.SubItems.Add( String.Format("{0,5}", 0) );
					tlvi.ImageIndex = t_baseNode.ImageIndex;
					t_baseNode.Items.Add( tlvi );
					t_baseNode = tlvi;
				}
			}//for

			return t_baseNode;
		}//AddCategoryListViewItem

		/// <summary>
		/// Children are visited from last to first because each recursive call removes that child
		/// from tlvi.Items; untagged children are not recursed into.
		/// </summary>
		public void RemoveCategory(CategoryLabelInfo CLI)
		{
			if( CLI!=null && categoryList.ContainsKey(CLI.FullName) )
			{
				TreeListViewItem tlvi = (TreeListViewItem) categoryList[ CLI.FullName ];
				for( int i=tlvi.Items.Count - 1; i >= 0; i-- )
				{
					TreeListViewItem item = tlvi.Items[i];
					CategoryLabelInfo clix = (CategoryLabelInfo) item.Tag;
					if( clix!=null )
						RemoveCategory( clix );
				}

				categoryList.Remove( CLI.FullName );

				if( tlvi.Parent == null )
					Items.Remove( tlvi );
				else
					tlvi.Parent.Items.Remove( tlvi );
			}
		}

		/// <summary>
		/// fullname is the key the item is stored under, and c.FullName must already hold the new
		/// name, since the item is re-keyed under it. Nothing changes when the item has no
		/// category, or when it is a child whose parent has none. Hashtable.Add throws if the new
		/// key is already taken.
		/// </summary>
		public void UpdateCategory(string fullname, string Name)
		{
			CategoryLabelInfo c;
			TreeListViewItem tlvi = FindTreeNode(fullname);
			if( tlvi!=null )
			{
				c = (CategoryLabelInfo) tlvi.Tag;
				TreeListViewItem parent = tlvi.Parent;
				if( parent==null )
				{
					if( c!=null )  
					{
						categoryList.Remove( fullname );
						categoryList.Add( c.FullName, tlvi );
						tlvi.Text = Name;
					}
				}
				else
				{
					CategoryLabelInfo p = (CategoryLabelInfo) parent.Tag;
					if( c!=null && p!=null ) 
					{
						categoryList.Remove( fullname );
						categoryList.Add( c.FullName, tlvi );
						tlvi.Text = Name;
					}					
				}
			}
		}//UpdateCategory

		public TreeListViewItem FindTreeNode(string Name)
		{
			if( categoryList.ContainsKey(Name) )
			{
				return ((TreeListViewItem) categoryList[ Name ]);
			}
			return null;
		}//FindTreeNode

		public NeoPhotoMesaModel.CategoryLabelInfo[] GetCheckedItems()
		{
			return null;
		}//GetCheckedItems

		/// <summary>
		/// Categories whose full name is not keyed are skipped. For the rest, the count is parsed
		/// back from its padded text, increased by 1 and written again, and then each ancestor gets
		/// the same increment.
		/// </summary>
		public void CountCategory(System.Collections.ArrayList categorylist)
		{
			CategoryLabelInfo cli;
			TreeListViewItem tlvi;
			int _count;
			foreach( CategoryLabelInfoWrapper cw in categorylist )
			{
				cli = cw.CLI;
				tlvi = (TreeListViewItem) categoryList[ cli.FullName ];
				if( tlvi!=null )
				{
					_count = Convert.ToInt32( tlvi.SubItems[1].Text );
					_count = _count + 1;
					tlvi.SubItems[1].Text = String.Format("{0,5}", _count);

					CountParentCategory( tlvi.Parent );
				}
			}
		}//CountCategory

		private void CountParentCategory(TreeListViewItem parent)
		{
			int _count;
			while( parent!=null )
			{
				_count = Convert.ToInt32( parent.SubItems[1].Text );
				_count = _count + 1;
				parent.SubItems[1].Text = String.Format("{0,5}", _count);

				parent = parent.Parent;
			}
		}//CountParentCategory

		public TreeListViewItem FindTreeListViewItem(CategoryLabelInfo CLI)
		{
			if( CLI!=null && categoryList.Contains(CLI.FullName) )
				return ((TreeListViewItem) categoryList[ CLI.FullName ]);
			else
				return null;
		}//FindTreeListViewItem

		/// <summary>
		/// Raises the flag while clearing, so unchecking all items causes no base check processing.
		/// </summary>
		public void UnCheck()
		{
			ItemCheckByFunction = true;
			foreach( TreeListViewItem tlvi in this.CheckedItems )
				tlvi.Checked = false;
			ItemCheckByFunction = false;
		}

		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			if( !ItemCheckByFunction )
				base.OnItemCheck (ice);
		}//OnItemCheck

		/// <summary>
		/// Check changes triggered by the expansion are ignored until OnAfterExpand clears the
		/// flag.
		/// </summary>
		protected override void OnBeforeExpand(TreeListViewCancelEventArgs e)
		{
			ItemCheckByFunction = true;
			base.OnBeforeExpand (e);
		}//OnBeforeExpand

		protected override void OnAfterExpand(TreeListViewEventArgs e)
		{
			ItemCheckByFunction = false;
			base.OnAfterExpand (e);
		}//OnAfterExpand

		/// <summary>
		/// Sets the check state without running the base check handling; a null item does nothing.
		/// </summary>
		public void Check(TreeListViewItem tlvi, bool val)
		{
			if( tlvi!=null )
			{
				ItemCheckByFunction = true;
				tlvi.Checked = val;
				ItemCheckByFunction = false;
			}
		}//Check	

		/// <summary>
		/// Expands every ancestor up to the root so the path to tlvi is open; tlvi itself is not
		/// expanded.
		/// </summary>
		public void ExpandRootToNode(TreeListViewItem tlvi)
		{
			TreeListViewItem t = tlvi;

			while( t!=null )
			{
				t = t.Parent;
				if( t!=null )
					t.Expand();
			}
		}//ExpandRootToNode
	}//TreeListViewCategory
}//NeoPhotoMesaView
