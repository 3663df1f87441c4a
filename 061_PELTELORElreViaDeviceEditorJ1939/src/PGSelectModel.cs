/*
 * Supplies the tree table of the add dialog. PGSelectModel registers three read-only text columns
 * and adds one root PGNode per parameter group, and each PGNode builds PgnSubNode children for the
 * group's signals when it is constructed. The column constants on PGNode are shared by both node
 * types, so column 0 shows a PGN or an SPN, column 1 a name, and column 2 a length in bytes or in
 * bits. Sorting reorders the rows with a new PGComparer built on each call.
 */
using System.Collections;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The parameter groups of a database as the add dialog lists them: one row per group (PGN,
    /// name, length) with its signals below; click-to-sort flips direction on a repeated column.
    /// </summary>
    internal class PGSelectModel : AbstractTreeTableModel
    {
        /// <summary>
        /// The column starts at 0 and ascending starts true, so the very first sort by column 0
        /// runs descending.
        /// </summary>
        private int _iSortedColumn;
        private bool _bAscending = true;

        public PGSelectModel(TreeTableView view)
        {
            View = view;
            UnderlyingModel.AddColumn(Strings.PGNSPNColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Length, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public TreeTableView View { get; }

        public PGNode AddPGNode(ParameterGroup pg)
        {
            var node = new PGNode(pg);
            UnderlyingModel.AddRootNode(node);
            return node;
        }

        public void SortByColumn(int iColumnIndex)
        {
            // Trace: with the last column 0 and ascending, clicking column 0 flips to descending,
            // clicking column 1 gives ascending, and clicking column 1 again gives descending.
            _bAscending = _iSortedColumn != iColumnIndex || !_bAscending;
            UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new PGComparer(iColumnIndex, _bAscending));
            _iSortedColumn = iColumnIndex;
        }

        private sealed class PGComparer : IComparer
        {
            private readonly int _iColumn;
            private readonly bool _bAscending;

            public PGComparer(int iColumn, bool bAscending)
            {
                _iColumn = iColumn;
                _bAscending = bAscending;
            }

            public int Compare(object x, object y)
            {
                // Both arguments are cast to PGNode, so the comparer works only on rows of
                // parameter groups.
                ParameterGroup a = ((PGNode)x).ItemData, b = ((PGNode)y).ItemData;
                // Name compares ignore case under the invariant culture; any column other than
                // name or length falls back to comparing the PGN.
                int result = _iColumn == PGNode.COLUMN_NAME ? string.Compare(a.sName, b.sName, System.StringComparison.InvariantCultureIgnoreCase)
                    : _iColumn == PGNode.COLUMN_LENGTH ? a.usLength.CompareTo(b.usLength) : a.uiPGN.CompareTo(b.uiPGN);
                // Negating the result reverses the order for a descending sort.
                return _bAscending ? result : -result;
            }
        }
    }

    /// <summary>
    /// The row of a parameter group; its children are the rows of its signals.
    /// </summary>
    internal class PGNode : ITreeTableNode
    {
        public const int COLUMN_ID = 0;
        public const int COLUMN_NAME = 1;
        public const int COLUMN_LENGTH = 2;
        /// <summary>
        /// Fixed at construction, so later changes to the group's SignalList are not reflected in
        /// the children.
        /// </summary>
        private readonly PgnSubNode[] _children;

        public PGNode(ParameterGroup pg)
        {
            ItemData = pg;
            // A null SignalList gives an empty array, so the row has no children.
            _children = (pg.SignalList ?? new System.Collections.Generic.List<Signal>()).ConvertAll(s => new PgnSubNode(this, s)).ToArray();
        }

        public ParameterGroup ItemData { get; }

        public int ChildCount => _children.Length;

        public bool HasChildren => _children.Length > 0;

        /// <summary>
        /// A null parent marks this node as a root row.
        /// </summary>
        public ITreeTableNode Parent => null;

        public ITreeTableNode GetChild(int nIndex) => _children[nIndex];

        /// <summary>
        /// Returns -1 when the node is not one of this row's children.
        /// </summary>
        public int GetIndex(ITreeTableNode node) => System.Array.IndexOf(_children, node);

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_ID: return ItemData.uiPGN.ToString();
                case COLUMN_NAME: return ItemData.sName;
                // For example, a usLength of 8 is shown as "8 Bytes".
                case COLUMN_LENGTH: return ItemData.usLength + " Bytes";
                // Any index other than the three columns throws.
                default: throw new System.ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        /// <summary>
        /// Left empty because IsEditable is false for every column.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
        }

        public bool IsEditable(int nColumnIndex) => false;

        /// <summary>
        /// Left empty, so the children keep the order of the signal list.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }

    /// <summary>
    /// The row of a signal of a parameter group (SPN, name, bit length).
    /// </summary>
    internal class PgnSubNode : ITreeTableNode
    {
        /// <summary>
        /// Kept so that Parent can report the group row that owns this signal.
        /// </summary>
        private readonly PGNode _parent;

        public PgnSubNode(PGNode parent, Signal signal)
        {
            _parent = parent;
            ItemData = signal;
        }

        public Signal ItemData { get; }

        public int ChildCount => 0;

        public bool HasChildren => false;

        public ITreeTableNode Parent => _parent;

        public ITreeTableNode GetChild(int nIndex) => null;

        public int GetIndex(ITreeTableNode node) => -1;

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case PGNode.COLUMN_ID: return ItemData.uiSPN.ToString();
                case PGNode.COLUMN_NAME: return ItemData.sName;
                // Signals show their size in bits, while groups show theirs in bytes.
                case PGNode.COLUMN_LENGTH: return ItemData.usBitSize + " Bits";
                default: throw new System.ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public bool IsEditable(int nColumnIndex) => false;

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }
}
