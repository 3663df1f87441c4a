// Stand-in for the host platform: one edit of a cell of a tree-table view (before it, after it, after it was accepted).
using System.ComponentModel;

namespace _3S.ElreVia.Controls.Controls
{
    public class TreeTableViewEditEventArgs : CancelEventArgs
    {
        public TreeTableViewEditEventArgs(TreeTableViewNode node, int nColumnIndex, object value)
        {
            Node = node;
            ColumnIndex = nColumnIndex;
            Value = value;
        }

        public TreeTableViewNode Node { get; }

        public int ColumnIndex { get; }

        /// <summary>The value the edit gives the cell.</summary>
        public object Value { get; }
    }
}
