/*
 * Feeds a tree-table view with one flat row per ECU of a DBC file, for choosing what to import.
 * The constructor declares four columns in the order of the column constants, then adds an EcuNode
 * per ECU that remembers its input position as Index. Edits of the check columns go through
 * EcuNode.SetValue, which updates the node and raises a change event on the model. Sort reorders
 * the rows with a comparer over those nodes, and Selected reads the rows in their current order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport
{
    /// <summary>
    /// The devices (ECUs) of a DBC file for the import selection: one row each with whether it is
    /// imported, its name, its preferred address and whether its CM ids serve as the remote ones.
    /// </summary>
    public class DbcContentSelectionModel : AbstractTreeTableModel
    {
        /// <summary>
        /// These indexes must follow the order of the AddColumn calls, because GetValue, SetValue
        /// and the comparer use them as column positions.
        /// </summary>
        public const int EnableColumn = 0;
        public const int NameColumn = 1;
        public const int AddressColumn = 2;
        public const int UseForRemoteCMIdsColumn = 3;

        public DbcContentSelectionModel(IEnumerable<Ecu> ecus)
        {
            UnderlyingModel.AddColumn(ImportNetworkCommandStrings.Import, HorizontalAlignment.Left, new SeveralCheckedStatesTreeTableViewRenderer(), MultiSelectCheckBoxTreeTableViewEditor.Instance, false);
            UnderlyingModel.AddColumn(ImportNetworkCommandStrings.Name, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
            UnderlyingModel.AddColumn(Strings.PreferredAddress, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
            UnderlyingModel.AddColumn(ImportNetworkCommandStrings.LocalEcu, HorizontalAlignment.Left, new SeveralCheckedStatesTreeTableViewRenderer(), MultiSelectCheckBoxTreeTableViewEditor.Instance, false);
            // Each node is built before it is added, so its Index is the count so far: 0, 1, 2 and
            // so on in input order.
            foreach (Ecu ecu in ecus)
                UnderlyingModel.AddRootNode(new EcuNode(this, ecu));
        }

        /// <summary>
        /// Whether the imported signals convert their values.
        /// </summary>
        public bool EnableSignalConversion { get; set; }

        /// <summary>
        /// These record the last Sort request and are -1 and None until then; they do not reorder
        /// the rows themselves.
        /// </summary>
        public int SortColumn { get; private set; } = -1;

        public SortOrder SortOrder { get; private set; } = SortOrder.None;

        /// <summary>
        /// The selected ECUs, in the order shown.
        /// </summary>
        public IEnumerable<EcuNode> Selected => Enumerable.Range(0, Sentinel.ChildCount).Select(i => (EcuNode)Sentinel.GetChild(i)).Where(n => n.Import);

        /// <summary>
        /// Sorts by the column; SortOrder.None restores the file's order.
        /// </summary>
        public void Sort(int nColumn, SortOrder order)
        {
            // SortOrder.None passes column -1, which the comparer answers by Index, so the rows
            // return to input order. Descending negates every result.
            SortColumn = nColumn;
            SortOrder = order;
            UnderlyingModel.Sort(Sentinel, false, new Comparer(order == SortOrder.None ? -1 : nColumn, order == SortOrder.Descending));
        }

        private sealed class Comparer : IComparer
        {
            private readonly int _nColumn;
            private readonly bool _bDescending;

            public Comparer(int nColumn, bool bDescending)
            {
                _nColumn = nColumn;
                _bDescending = bDescending;
            }

            public int Compare(object x, object y)
            {
                EcuNode a = (EcuNode)x, b = (EcuNode)y;
                // The address column uses its own CompareTo instead of text, so with numeric
                // addresses 9 sorts before 10, where text would put "10" first. Other columns
                // compare as invariant, case-insensitive text, so the check columns sort "False"
                // before "True".
                int result = _nColumn < 0 ? a.Index.CompareTo(b.Index)
                    : _nColumn == AddressColumn ? a.Ecu.PreferredAddress.CompareTo(b.Ecu.PreferredAddress)
                    : string.Compare(Convert.ToString(a.GetValue(_nColumn)), Convert.ToString(b.GetValue(_nColumn)), StringComparison.InvariantCultureIgnoreCase);
                return _bDescending ? -result : result;
            }
        }

        /// <summary>
        /// The row of one ECU; the two check columns hold bool.
        /// </summary>
        public class EcuNode : ITreeTableNode
        {
            private readonly DbcContentSelectionModel _model;

            internal EcuNode(DbcContentSelectionModel model, Ecu ecu)
            {
                _model = model;
                Ecu = ecu;
                // Index is fixed at construction and does not follow later sorting; the comparer
                // relies on it to restore input order.
                Index = model.Sentinel.ChildCount;
            }

            public Ecu Ecu { get; }

            internal int Index { get; }

            public bool Import { get; set; } = true;

            public bool UseForRemoteCMIds { get; set; }

            /// <summary>
            /// Rows are leaves with no children and no parent, so the child members below return
            /// nothing and SwapChildren does nothing.
            /// </summary>
            public int ChildCount => 0;

            public bool HasChildren => false;

            public ITreeTableNode Parent => null;

            public ITreeTableNode GetChild(int nIndex) => null;

            public int GetIndex(ITreeTableNode node) => -1;

            public object GetValue(int nColumnIndex)
            {
                switch (nColumnIndex)
                {
                    case EnableColumn: return Import;
                    case NameColumn: return Ecu.Name;
                    case AddressColumn: return Ecu.PreferredAddress;
                    case UseForRemoteCMIdsColumn: return UseForRemoteCMIds;
                    default: throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
                }
            }

            public void SetValue(int nColumnIndex, object value)
            {
                // Only the two check columns are stored, with a cast that throws for a non-bool
                // value. For other columns nothing changes, but the event is still raised.
                if (nColumnIndex == EnableColumn)
                    Import = (bool)value;
                else if (nColumnIndex == UseForRemoteCMIdsColumn)
                    UseForRemoteCMIds = (bool)value;
                _model.RaiseChanged(new TreeTableModelEventArgs(null, Index, this));
            }

            public bool IsEditable(int nColumnIndex) => nColumnIndex == EnableColumn || nColumnIndex == UseForRemoteCMIdsColumn;

            public void SwapChildren(int nIndex1, int nIndex2)
            {
            }
        }
    }
}
