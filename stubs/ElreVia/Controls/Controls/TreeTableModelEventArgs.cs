// Stand-in for the host platform: which row of a tree-table model changed, was inserted or removed
// (its parent, its index there, the row itself).
using System;

namespace _3S.ElreVia.Controls.Controls
{
    public class TreeTableModelEventArgs : EventArgs
    {
        public TreeTableModelEventArgs(ITreeTableNode parentNode, int nIndex, ITreeTableNode node)
        {
            ParentNode = parentNode;
            Index = nIndex;
            Node = node;
        }

        public ITreeTableNode ParentNode { get; }

        public int Index { get; }

        public ITreeTableNode Node { get; }

        /// <summary>The row itself (Node).</summary>
        public ITreeTableNode Child => Node;

        /// <summary>The index given with the event; for a changed value of a row, the index of its column.</summary>
        public int ChildIndex => Index;
    }
}
