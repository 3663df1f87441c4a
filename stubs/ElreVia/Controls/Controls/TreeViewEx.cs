// Stand-in for the host platform: the host's tree view with a selection of several nodes (here: the selected node, as
// the plain tree view keeps it); SelectionChanged follows each change of the selection.
using System;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class TreeViewEx : TreeView
    {
        public TreeViewEx()
        {
            AfterSelect += (s, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler SelectionChanged;

        /// <summary>The node the range of a selection starts at.</summary>
        public TreeNode AnchorNode { get; set; }

        /// <summary>The node that has the keyboard's caret.</summary>
        public TreeNode CaretNode { get; set; }

        public TreeNode[] SelectedNodes
        {
            get { return SelectedNode == null ? new TreeNode[0] : new[] { SelectedNode }; }
            set { SelectedNode = value != null && value.Length > 0 ? value[0] : null; }
        }
    }
}
