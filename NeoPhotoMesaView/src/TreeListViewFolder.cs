/*
 * Shows a folder hierarchy as a tree, with drive or "/" root nodes at the top and one node per
 * path segment below. It keeps folderList mapping each full path string to its node, so callers
 * can look up, count, check or remove folders by path. AddFolder and RemoveFolder adjust a usage
 * count on each node, and the counting methods roll these counts up into the second column as a
 * five-character number. ItemCheckByFunction is set around programmatic check changes and around
 * expansion so that OnItemCheck skips the base handler, and each method that sets it also resets
 * it. GetSelectedFolders returns the selected paths either from the tree or, when asked for
 * subfolders, from the file system.
 */
namespace NeoPhotoMesaView {
    using System;
    using System.IO;
    using System.Windows;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class TreeListViewFolder : System.Windows.Forms.TreeListView {
        /// <summary>
        /// Keys are the full path strings also stored in each node's Tag, such as "C:", "C:\a\b",
        /// "/" or "/a/b", and the values are the nodes.
        /// </summary>
        private System.Collections.Hashtable folderList = new System.Collections.Hashtable();
        private System.Windows.Forms.ImageList imageListFolder;
        private System.ComponentModel.IContainer components;

        public void ClearAll() {
            // Nodes and the path map are cleared together so that no path keeps pointing at a
            // removed node.
            base.Items.Clear();
            folderList.Clear();
        }

        public System.Collections.Hashtable FolderList {
            get {
                return folderList;
            }
        }

        public int FolderListCount {
            get {
                // The count includes drive and "/" root nodes as well as folders.
                return folderList.Keys.Count;
            }
        }

        /// <summary>
        /// This flag is true while this class changes check states itself or while a node is
        /// expanding, and OnItemCheck drops the base handling during that time.
        /// </summary>
        private bool ItemCheckByFunction=false;

        public TreeListViewFolder() {
            InitializeComponent();
            // Index 0 is the drive or root icon and index 1 is the folder icon, as set when nodes
            // are created.
            this.SmallImageList = imageListFolder;
        }

        /// <summary>
        /// With full set, the column is recomputed from the stored usage counts. Otherwise every
        /// node's column is set to 0 and the usage counts are left untouched.
        /// </summary>
        public void ResetCount(bool full) {
            if ( full ) {
                CountFolder();
            } else {
                foreach ( TreeListViewItem tlvi in this.Items) {
                    // The format {0,5} right-aligns the number in five characters, so 7 becomes "
                    // 7". CountFolder(string) later parses this text back with Convert.ToInt32,
                    // which accepts the leading spaces.
                    tlvi.SubItems[1].Text = string.Format("{0,5}",0);
                    ResetChildCount(tlvi);
                }
            }
        }

        private void ResetChildCount(TreeListViewItem tlvi) {
            foreach ( TreeListViewItem child in tlvi.Items) {
                child.SubItems[1].Text = string.Format("{0,5}",0);
                ResetChildCount(child);
            }
        }

        public void CountFolder() {
            int count=0;
            foreach (TreeListViewItem tlvi in this.Items ) {
                // Each top-level node shows the total for its whole subtree, and CountChildFolder
                // writes the totals for all descendants along the way.
                count = CountChildFolder(tlvi);
                tlvi.SubItems[1].Text = string.Format("{0,5}",count);
            }
        }

        private int CountChildFolder(TreeListViewItem parent) {
            int count=0;
            int childcount=0;

            if ( parent != null ) {
                // A node's total is its own usage count plus its children's totals. Example: C:
                // with count 0, child a with count 2 and a's child b with count 1 show b 1, a 3
                // and C: 3.
                count = parent.count;
                foreach ( TreeListViewItem child in parent.Items ) {
                    childcount = CountChildFolder(child);
                    child.SubItems[1].Text = string.Format("{0,5}",childcount);
                    count  += childcount;
                }
            }                               
            return count;
        }

        /// <summary>
        /// Returns the number of nodes in the subtree, including tlvi itself, and neither reads nor
        /// writes the column. A leaf gives 1, and a node with two leaf children gives 3.
        /// </summary>
        public int CountFolder(TreeListViewItem tlvi) {
            int count=0;                
            foreach ( TreeListViewItem t in tlvi.Items ) {
                count += CountFolder(t);
            }                
            return ++count;
        }

        public void AddFolder(string Path) {
            if ( Path != "" ) {
                // A new path is built into the tree, with any missing parents created at count 0,
                // and then starts at count 1. A path the tree builder does not accept leaves no
                // entry, so the lookup below returns null and nothing is counted.
                if ( !folderList.ContainsKey(Path) ) {
                    CreateTreeListViewItem(Path);
                    TreeListViewItem tlvi = (TreeListViewItem)folderList[Path];
                    if ( tlvi != null ) {
                        tlvi.count=1;    
                    }
                } else {  // exists already in folderList                                
                    TreeListViewItem tlvi = (TreeListViewItem)folderList[Path];
                    if ( tlvi != null ) {
                        tlvi.count++;    
                    }
                }
            }
        }

        /// <summary>
        /// Expects a path of the form "X:\a\b" or "/a/b". Any other name with no colon, or one with
        /// more than one, adds nothing. A bare "X:" creates only the drive node.
        /// </summary>
        private void CreateTreeListViewItem(string Name) {
            TreeListViewItem Node;
            string[] Nodes;
            char[] ch = { ':' };
            string drive;

            if ( Name != "" ) {
                // Splitting on ':' gives ["C", "\a\b"] for "C:\a\b" and ["C", ""] for a bare "C:".
                // A "/a/b" path gives a single element and falls through to the branch below.
                Nodes = Name.Split(ch);
                if ( Nodes.Length == 2 ) {
                    // add volume name

                    // does that volume name exist already?
                    drive = Nodes[0] + ":";
                    Node = null;

                    // Only the top-level items are searched for an existing drive node, by their
                    // text.
                    foreach ( TreeListViewItem tlvi in this.Items ) {                                        
                        if ( tlvi.Text == drive ) {                                        
                            Node = tlvi;
                            break;
                        }
                    }
                    if ( Node == null ) {                        
                        Node = new TreeListViewItem(drive);
                        Node.ImageIndex = 0;
                        Node.SubItems.Add(string.Format("{0,5}",0));
                        Node.Tag = drive;
                        Node.count = 0;
                        this.Items.Add(Node);
                        folderList.Add(drive,Node);
                    }
                    
                    if ( Nodes[1] == "" ) {
                        return;
                    }

                    // add folders
                    ch[0] = '\\';
                    // Substring(1) drops the backslash after the colon so the first segment is not
                    // empty: "\a\b" becomes "a\b" and then ["a", "b"].
                    Nodes = Nodes[1].Substring(1).Split(ch);
                    AddFolderListViewItem(Node,Nodes,drive);                    
                } else if ( Name.StartsWith("/") ) {
                    // A path without a drive letter ("/home/a") hangs under the root folder "/".
                    Node = (TreeListViewItem)folderList["/"];
                    if ( Node == null ) {
                        Node = new TreeListViewItem("/");
                        Node.ImageIndex = 0;
                        Node.SubItems.Add(string.Format("{0,5}",0));
                        Node.Tag = "/";
                        Node.count = 0;
                        this.Items.Add(Node);
                        folderList.Add("/",Node);
                    }
                    if ( Name.Length > 1 ) {
                        // The key prefix starts empty here, so the segments of "/a/b" rebuild the
                        // keys "/a" and "/a/b".
                        AddFolderListViewItem(Node,Name.Substring(1).Split('/'),"");
                    }
                }
            }
        }

        private void AddFolderListViewItem(TreeListViewItem StartNode,string[] SubFolders,string drive) {
            TreeListViewItem r;
            TreeListViewItem node = StartNode;
            TreeListViewItem Node;
            int loop;

            if ((node==null)||(SubFolders == null)) {
                return;
            }

            for ( loop=0;loop<=SubFolders.Length-1;loop++) {
                // The key for each level is built by appending the segment with '/' under the root
                // node or '\' under a drive. For "C:" with ["a", "b"], the keys are "C:\a" and
                // then "C:\a\b".
                drive += ((StartNode.Text == "/") ? "/" : "\\") + SubFolders[loop];
                // r remembers the current node. If no child with this name is found, node stays
                // equal to r and a new child is created below it.
                r = node;
                                                                
                foreach ( TreeListViewItem t in node.Items ) {
                    if ( t.Text == SubFolders[loop] ) {                        
                        node = t;                                                            
                        break;
                    }
                }
                if ( r == node ) {
                    Node = new TreeListViewItem(SubFolders[loop]);
                    Node.ImageIndex = 1;
                    Node.SubItems.Add(string.Format("{0,5}",0));
                    Node.Tag = drive;
                    Node.count = 0;
                    node.Items.Add(Node);
                    // Hashtable.Add throws for a key that is already present, so a node and its
                    // key have to enter and leave folderList together.
                    folderList.Add(drive,Node);                        
                    node = Node;
                }
            }                    
            
        }

        /// <summary>
        /// Only the usage count is lowered. The node stays in the tree and in folderList even when
        /// its count reaches 0.
        /// </summary>
        public void RemoveFolder(string Path) {
            if (( Path != "" )&&(folderList.ContainsKey(Path)) ) {
                TreeListViewItem tlvi = (TreeListViewItem)folderList[Path];
                if ( tlvi != null)  {
                    tlvi.count--;
                }
            }
        }

        public void DeleteFolder(string folder) {
            TreeListViewItem tlvi = (TreeListViewItem)folderList[folder];
            
            if ( tlvi != null ) {
                if ( tlvi.Items.Count > 0 ) {
                    // Descendants leave folderList first. Then the node itself leaves the map and
                    // is removed from its parent, or from the top level if it has no parent.
                    DeleteSubFolders(tlvi);                                
                }                                

                folderList.Remove(folder);
                if ( tlvi.Parent != null ) {
                    tlvi.Parent.Items.Remove(tlvi);
                } else {
                    this.Items.Remove(tlvi);
                }
            }            
        }

        public bool IsLeafFolder(string folder) {            
            TreeListViewItem tlvi = (TreeListViewItem)folderList[folder];            
            // An unknown path is reported as not a leaf.
            if ((tlvi != null)&&(tlvi.Items.Count==0)) {
                return true;
            } else {
                return false;
            }
        }

        public void DeleteSubFolders(TreeListViewItem tlvi) {
            if ( tlvi != null ) {
                // The loop runs backwards because children are removed by index inside it. Going
                // forward would skip items as later ones shift down.
                for ( int loop= tlvi.Items.Count - 1;loop>=0;loop--) {
                    TreeListViewItem child = tlvi.Items[loop];                    
                    DeleteSubFolders(child);
                    // The child's Tag holds the same path string that was used as its folderList
                    // key.
                    folderList.Remove(child.Tag);
                    if ( child.Parent != null ) {
                        child.Parent.Items.RemoveAt(loop);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the folder icons from the resources of this type. The constructor calls this
        /// before assigning SmallImageList.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TreeListViewFolder));            
            this.imageListFolder = new System.Windows.Forms.ImageList(this.components);
            // 
            // imageListFolder
            // 
            this.imageListFolder.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListFolder.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFolder.ImageStream")));
            this.imageListFolder.TransparentColor = System.Drawing.Color.Transparent;
        }

        public ArrayList GetCheckedItems() {
            // Returns a copy, so the caller can change check states while iterating the result.
            return new ArrayList(this.CheckedItems);
        }

        private void FindChildCheckedItems(TreeListViewItem tlvi,ArrayList arraylist) {            
            foreach ( TreeListViewItem child in tlvi.Items ) {
                if ( child.Checked ) {
                    arraylist.Add(child);
                }
                FindChildCheckedItems(child,arraylist);
            }            
        }

        /// <summary>
        /// Adds one to this folder's displayed number and to the number of each ancestor, parsing
        /// the current text back to an int. Example: a folder showing 2 under a drive showing 5
        /// becomes 3 and 6. The path must already be in folderList.
        /// </summary>
        public void CountFolder(string folder) {
            TreeListViewItem tlvi=(TreeListViewItem)folderList[folder];
            int count = Convert.ToInt32(tlvi.SubItems[1].Text);
            tlvi.SubItems[1].Text = string.Format("{0,5}",++count);
            CountParentFolder(tlvi.Parent);
        }

        private void CountParentFolder(TreeListViewItem parent) {
            while ( parent != null ) {
                int count = Convert.ToInt32(parent.SubItems[1].Text);
                parent.SubItems[1].Text = string.Format("{0,5}",++count);
                parent = parent.Parent;
            }
        }

        public void UnCheck() {
            // The flag covers the whole loop, so none of these unchecks reaches the base
            // item-check handling.
            ItemCheckByFunction = true;
            foreach ( TreeListViewItem tlvi in this.CheckedItems ) {
                tlvi.Checked=false;
            }
            ItemCheckByFunction = false;
        }

        public void Check(TreeListViewItem tlvi,bool val) {
            if ( tlvi != null ) {
                ItemCheckByFunction = true;
                // Checked is assigned only when its state actually differs.
                if ( tlvi.Checked != val ) {
                    tlvi.Checked = val;
                }
                ItemCheckByFunction = false;
            }            
        }
        

        public void Check(ArrayList tlviarray,bool val) {
            ItemCheckByFunction = true;
            foreach ( TreeListViewItem tlvi in tlviarray ) {                
                tlvi.Checked = val;
            }
            ItemCheckByFunction = false;
        }

        public TreeListViewItem FindTreeListViewItem(string folder) {
            // Returns null for an unknown path.
            if ( folderList.Contains(folder) ) {
                return (TreeListViewItem)folderList[folder];
            } else {
                return null;
            }
        }

        /// <summary>
        /// Expands every ancestor of tlvi up to the top level but not tlvi itself, so the node
        /// becomes visible without its own children opening.
        /// </summary>
        public void ExpandRootToNode(TreeListViewItem tlvi) {
            TreeListViewItem temp = tlvi;

            while ( temp != null ) {
                temp = temp.Parent;
                if ( temp != null ) {
                    temp.Expand();
                }
            }
        }
        
        protected override void OnItemCheck(ItemCheckEventArgs ice) {
            // Check changes made by the user reach the base handler. Changes made by this class's
            // own methods, or during an expansion, are dropped.
            if ( !this.ItemCheckByFunction ) {
                base.OnItemCheck (ice);
            }
        }

        protected override void OnBeforeExpand(TreeListViewCancelEventArgs e) {
            // The flag stays set from before the expansion until OnAfterExpand clears it, so any
            // check changes in between skip the base handler.
            ItemCheckByFunction = true;
            base.OnBeforeExpand (e);
        }

        protected override void OnAfterExpand(TreeListViewEventArgs e) {
            ItemCheckByFunction = false;
            base.OnAfterExpand (e);
		}

        public ArrayList GetSelectedFolders() {

            // Collects the Tag paths of each selected node and all of its descendants as they
            // exist in the tree. A selected node inside another selected node's subtree adds its
            // paths twice.
            ArrayList result = new ArrayList();

            foreach ( TreeListViewItem tlvi in this.SelectedItems ) {
                if ( tlvi != null ) {
                    GetSubfolders(tlvi,result);
                }
            }
            return result;
        }

        private void GetSubfolders(TreeListViewItem tlvi,ArrayList result) {                        
            if ( tlvi != null ) {
                if ( result != null) {
                    result.Add(tlvi.Tag);
                }
                foreach ( TreeListViewItem child in tlvi.Items ) {
                    GetSubfolders(child,result);
                }            
            }
        }

        public ArrayList GetSelectedFolders(bool subfolders) {

            ArrayList result = new ArrayList();            
            
            // With subfolders, the file system is walked from each selected path instead of the
            // tree, so folders on disk that were never added to the tree are included. Without it,
            // only the selected nodes' own paths are returned.
            if ( subfolders ) {
                foreach ( TreeListViewItem tlvi in this.SelectedItems ) {
                    if ( tlvi != null ) {
                        GetSubfolders((string)tlvi.Tag,result);
                    }                
                }                                
            } else {
                foreach ( TreeListViewItem tlvi in this.SelectedItems ) {
                    if ( tlvi != null ) {
                        result.Add(tlvi.Tag);
                    }                
                }                            
            }
            return result;
        }

        /// <summary>
        /// A path that no longer exists, or a folder that may not be listed, is skipped along with
        /// its whole subtree. A drive node's "C:" stands for the drive's root "C:\", not for the
        /// current folder on that drive.
        /// </summary>
        private void GetSubfolders(string Path,ArrayList result) {
 
            if ( Path.Length == 2 && Path.EndsWith(":") ) {
                Path += "\\";
            }
            if ( System.IO.Directory.Exists(Path) ) {
                string[] subfolders;
                try {
                    subfolders = System.IO.Directory.GetDirectories(Path);
                } catch ( System.UnauthorizedAccessException ) {
                    return;
                }
                if ( result != null) {
                    // The path added is the adjusted one, so a selected drive yields "C:\" in the
                    // result, while subfolders come back as full paths from GetDirectories.
                    result.Add(Path);
                }
                foreach ( string subfolder in subfolders ) {                
                    // The recursion has no depth limit, so the whole directory tree under each
                    // selected folder is walked.
                    GetSubfolders(subfolder,result);
                }
            }
        }
    }
}
