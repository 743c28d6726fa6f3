using System;
using System.Drawing; 
using System.Windows.Forms;

namespace NeoPhotoMesaModel
{
	/// <summary>
	/// A clickable label for one category node. Category is the root name and Value the path below
	/// it with backslashes ("" for a root), so FullName reads "Root:Sub\Sub2". The shown text is
	/// the node's own name.
	/// </summary>
	public class CategoryLabelInfo : Label
	{
		private int id;
		private string category;
		private string value;
		private int count;
		private bool expanded;
		private bool selected;
		// The tree node that shows this category; CategoryTree sets it.
		internal TreeNode node;

		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Category
		{
			get
			{
				return category;
			}
			set
			{
				category = value;
				UpdateText();
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
				UpdateText();
			}
		}

		public string FullName
		{
			get
			{
				return category + ":" + value;
			}
		}

		public Color CategoryColor
		{
			get
			{
				return Model.CategoryColors.GetCategoryColor(category);
			}
		}

		/// <summary>
		/// Number of photos that carry this category; PhotoInfo keeps it up to date.
		/// </summary>
		public int Count
		{
			get
			{
				return count;
			}
			set
			{
				count = value; 
			}
		}

		/// <summary>
		/// Follows the node: setting it expands or collapses the node, and the tree sets it back
		/// when the user expands or collapses.
		/// </summary>
		public bool Expanded
		{
			get
			{
				return expanded;
			}
			set
			{
				expanded = value;
				if (node != null && node.IsExpanded != value)
				{
					if (value)
						node.Expand();
					else
						node.Collapse();
				}
			}
		}

		public bool Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value; 
				
				if (selected)
				{
					this.BackColor = Color.DarkGreen;
				}

				else
				{
					this.BackColor = Color.White;
				}
			}
		}

		private void UpdateText()
		{
			if (value == null || value == "")
				this.Text = category;
			else
				this.Text = value.Substring(value.LastIndexOf('\\') + 1);
		}

		// Mono sizes an AutoSize label only once it has a parent; the panels place labels by
		// their width before adding them.
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (AutoSize)
				Size = PreferredSize;
		}

		private void InitializeComponent()
		{
			this.AutoSize = true;
			this.BackColor = Color.White;	
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Size = new System.Drawing.Size(0, 19);
			this.TextAlign = System.Drawing.ContentAlignment.MiddleLeft; 
		}

		public CategoryLabelInfo(string category, string value)
		{
			InitializeComponent();
			this.Category = category; 
			this.Value = value; 
			this.Count = 0;
		}
	}
}
