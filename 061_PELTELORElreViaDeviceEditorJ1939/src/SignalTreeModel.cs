/*
 * Shows J1939 signals in a flat, read-only two-column table of SPN and name, and sorts it by a
 * chosen column. SignalSelectModel adds one root SignalNode per signal. SortByColumn builds a
 * SignalComparer from the column and direction and hands it to the underlying model's Sort. The
 * column constants on SignalNode are the indices both GetValue and the comparer switch on.
 */
using System.Collections;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    internal class SignalSelectModel : AbstractTreeTableModel
    {
        public SignalSelectModel(TreeTableView view)
        {
            View = view;

            // Columns are added in the order SPN then Name, matching SignalNode.COLUMN_ID (0) and
            // COLUMN_NAME (1).
            UnderlyingModel.AddColumn(Strings.SPN, HorizontalAlignment.Left,
                                      LabelTreeTableViewRenderer.NormalString,
                                      TextBoxTreeTableViewEditor.TextBox, false);

            UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left,
                                      LabelTreeTableViewRenderer.NormalString,
                                      TextBoxTreeTableViewEditor.TextBox, false);
        }

        public SignalNode AddSignalNode(Signal item)
        {
            var node = new SignalNode(item);
            UnderlyingModel.AddRootNode(node);
            return node;
        }

        public TreeTableView View { get; private set; }

        private int _iSortedColumn;
        private bool _bAscending = true;

        /// <summary>
        /// Choosing the current column again flips the direction, and any other column starts
        /// ascending. Because _iSortedColumn starts at 0 with ascending true, a first sort on
        /// column 0 comes out descending, while a first sort on column 1 is ascending.
        /// </summary>
        public void SortByColumn(int iColumnIndex)
        {
            if (_iSortedColumn == iColumnIndex)
                _bAscending = !_bAscending;
            else
                _bAscending = true;
            UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new SignalComparer(iColumnIndex, _bAscending));
            // Stored after sorting so the next call can recognise a repeat of the same column.
            _iSortedColumn = iColumnIndex;
        }
    }

    /// <summary>
    /// A leaf node with no children or parent; its values come straight from the wrapped Signal,
    /// and edits are refused.
    /// </summary>
    internal class SignalNode : ITreeTableNode
    {
        public SignalNode(Signal item)
        {
            ItemData = item;
        }

        public Signal ItemData { get; private set; }

        #region ITreeTableNode Members

        public const int COLUMN_ID = 0;
        public const int COLUMN_NAME = 1;

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_ID:
                    return ItemData.uiSPN.ToString();

                case COLUMN_NAME:
                    return ItemData.sName;

                default:
                    // Only the two defined columns are valid here.
                    throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.NotSupportedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.NotSupportedException();
        }

        #endregion ITreeTableNode Members
    }

    //Sorts the signals according to the current Column with the current Direction.
    internal class SignalComparer : IComparer
    {
        private readonly bool _bAscending;
        private readonly int _iColumn;

        public SignalComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }

        #region IComparer Members

        public int Compare(object x, object y)
        {
            // Reference-equal arguments, including two nulls, compare equal straight away.
            if (x == y)
                return 0;
            // The casts throw for objects that are not SignalNode; a null passes the cast and
            // falls through to return 0.
            var xNode = (SignalNode)x;
            var yNode = (SignalNode)y;
            if (xNode != null && yNode != null)
            {
                switch (_iColumn)
                {
                    case SignalNode.COLUMN_ID:
                        // Descending negates the ascending result. For example, SPN 100 against
                        // 200 gives -1 ascending and 1 descending.
                        if (_bAscending)
                            return xNode.ItemData.uiSPN.CompareTo(yNode.ItemData.uiSPN);
                        else
                            return xNode.ItemData.uiSPN.CompareTo(yNode.ItemData.uiSPN) * -1;

                    case SignalNode.COLUMN_NAME:
                        // Names compare with the invariant culture, ignoring case, so "rpm" and
                        // "RPM" tie.
                        if (_bAscending)
                            return string.Compare(xNode.ItemData.sName, yNode.ItemData.sName, System.StringComparison.InvariantCultureIgnoreCase);
                        else
                            return string.Compare(xNode.ItemData.sName, yNode.ItemData.sName, System.StringComparison.InvariantCultureIgnoreCase) * -1;
                }
            }
            // An unknown column index, or a single null node, reports equality and so leaves those
            // two in place.
            return 0;
        }

        #endregion IComparer Members
    }
}
