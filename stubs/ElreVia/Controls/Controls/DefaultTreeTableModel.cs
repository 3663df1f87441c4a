// Stand-in for the host platform: a tree-table model that holds its columns and root rows (below
// its sentinel) and sorts rows by swapping them.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class DefaultTreeTableModel : ITreeTableModel
    {
        private sealed class Column
        {
            public string Name;
            public HorizontalAlignment Alignment;
            public ITreeTableViewRenderer Renderer;
            public ITreeTableViewEditor Editor;
        }

        private sealed class SentinelNode : ITreeTableNode
        {
            public readonly List<ITreeTableNode> Children = new List<ITreeTableNode>();

            public int ChildCount => Children.Count;

            public bool HasChildren => Children.Count > 0;

            public ITreeTableNode Parent => null;

            public ITreeTableNode GetChild(int nIndex) => Children[nIndex];

            public int GetIndex(ITreeTableNode node) => Children.IndexOf(node);

            public object GetValue(int nColumnIndex) => null;

            public void SetValue(int nColumnIndex, object value)
            {
            }

            public bool IsEditable(int nColumnIndex) => false;

            public void SwapChildren(int nIndex1, int nIndex2)
            {
                ITreeTableNode node = Children[nIndex1];
                Children[nIndex1] = Children[nIndex2];
                Children[nIndex2] = node;
            }
        }

        private readonly List<Column> _columns = new List<Column>();
        private readonly SentinelNode _sentinel = new SentinelNode();

        public event TreeTableModelEventHandler Changed;

        public event TreeTableModelEventHandler Inserted;

        public event TreeTableModelEventHandler Removed;

        public event TreeTableModelEventHandler StructureChanged;

        public int ColumnCount => _columns.Count;

        public ITreeTableNode Sentinel => _sentinel;

        public void AddColumn(string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
        {
            _columns.Add(new Column { Name = stName, Alignment = alignment, Renderer = renderer, Editor = editor });
        }

        public void RemoveColumn(int nColumnIndex) => _columns.RemoveAt(nColumnIndex);

        public string GetColumnName(int nColumnIndex) => _columns[nColumnIndex].Name;

        public HorizontalAlignment GetColumnAlignment(int nColumnIndex) => _columns[nColumnIndex].Alignment;

        public ITreeTableViewRenderer GetRenderer(int nColumnIndex) => _columns[nColumnIndex].Renderer;

        public ITreeTableViewEditor GetEditor(int nColumnIndex) => _columns[nColumnIndex].Editor;

        public void AddRootNode(ITreeTableNode node)
        {
            _sentinel.Children.Add(node);
            RaiseInserted(new TreeTableModelEventArgs(null, _sentinel.Children.Count - 1, node));
        }

        public void RemoveRootNode(ITreeTableNode node)
        {
            int nIndex = _sentinel.Children.IndexOf(node);
            if (nIndex < 0)
                throw new System.ArgumentException("The node is no root node of the model.");
            _sentinel.Children.RemoveAt(nIndex);
            RaiseRemoved(new TreeTableModelEventArgs(null, nIndex, node));
        }

        public void RemoveRootNode(int nIndex) => RemoveRootNode(Sentinel.GetChild(nIndex));

        public void ClearRootNodes()
        {
            _sentinel.Children.Clear();
            RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
        }

        /// <summary>Orders the children of the node (null: the top rows) (and, recursively, theirs) by the comparer, swapping them through the node.</summary>
        public void Sort(ITreeTableNode node, bool bRecursive, IComparer comparer)
        {
            node = node ?? _sentinel; // null: the rows at the top
            for (int i = 1; i < node.ChildCount; i++)
                for (int j = i; j > 0 && comparer.Compare(node.GetChild(j - 1), node.GetChild(j)) > 0; j--)
                    node.SwapChildren(j - 1, j);
            if (bRecursive)
                for (int i = 0; i < node.ChildCount; i++)
                    Sort(node.GetChild(i), true, comparer);
            RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, node));
        }

        public void RaiseChanged(TreeTableModelEventArgs e) => Changed?.Invoke(this, e);

        public void RaiseInserted(TreeTableModelEventArgs e) => Inserted?.Invoke(this, e);

        public void RaiseRemoved(TreeTableModelEventArgs e) => Removed?.Invoke(this, e);

        public void RaiseStructureChanged(TreeTableModelEventArgs e) => StructureChanged?.Invoke(this, e);
    }
}
