using System;
using System.Drawing;
using System.Windows.Forms;
using NeoPhotoMesaModel;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// Chooses the category that another category is moved under. It shows a copy of the
	/// category tree, so the library's own tree is left as it is.
	/// </summary>
	public class FrmCategory : Form
	{
		private Label lblMoving;
		private TreeView tvCategory;
		private Button btnOK;
		private Button btnCancel;
		private string movingCategory = "";

		public FrmCategory()
		{
			InitializeComponent();
		}

		public string MovingCategory
		{
			get { return movingCategory; }
			set
			{
				movingCategory = value;
				lblMoving.Text = "Move \"" + value + "\" to :";
			}
		}

		/// <summary>
		/// The category chosen as the new parent, or null when none is selected.
		/// </summary>
		public CategoryLabelInfo DestCLI
		{
			get { return destCLI; }
		}

		// Kept at selection: Mono's TreeView drops its SelectedNode when the dialog closes.
		private CategoryLabelInfo destCLI = null;
		private void tvCategory_AfterSelect(object sender, TreeViewEventArgs e)
		{
			destCLI = (e.Node == null) ? null : e.Node.Tag as CategoryLabelInfo;
		}

		public void InitializeCategoryTree(TreeNodeCollection nodes)
		{
			tvCategory.Nodes.Clear();
			foreach (TreeNode node in nodes)
				tvCategory.Nodes.Add((TreeNode)node.Clone());
			tvCategory.ExpandAll();
		}

		private void InitializeComponent()
		{
			this.lblMoving = new Label();
			this.tvCategory = new TreeView();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblMoving.Location = new Point(12, 12);
			this.lblMoving.Size = new Size(236, 20);
			this.tvCategory.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tvCategory.HideSelection = false;
			this.tvCategory.AfterSelect += new TreeViewEventHandler(this.tvCategory_AfterSelect);
			this.tvCategory.Location = new Point(12, 36);
			this.tvCategory.Size = new Size(236, 220);
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(92, 266);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(173, 266);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(260, 300);
			this.Controls.Add(this.lblMoving);
			this.Controls.Add(this.tvCategory);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Name = "FrmCategory";
			this.Text = "Move Category To";
			this.ResumeLayout(false);
		}
	}
}
