/*
 * Shows SMP connections in a tree table as a flat list of leaf rows, one per connection, with
 * columns for the connection, its length and its allowed container range. SMPConfigModel sets up
 * the columns and adds a row for each connection; each SMPNode reads its connection for display
 * and writes a new length back. Only the length column can be edited, and only when the range is
 * wider than one value. A valid edit changes the connection object in place and raises a change
 * event through the model.
 */
using System.Windows.Forms;

using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    internal class SMPConfigModel : AbstractTreeTableModel
    {
        private TreeTableView _view;

        public SMPConfigModel(TreeTableView view)
        {
            _view = view;
            // Of the three columns, only this length column passes true as the last argument.
            base.UnderlyingModel.AddColumn(strings.TreetableColumnSMPConection, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(strings.TreetableColumnSMPConectionLength, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            base.UnderlyingModel.AddColumn(strings.TreetableColumnSMPRange, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public void Clear()
        {
            base.UnderlyingModel.ClearRootNodes();
        }

        public void AddNode(uint uiSMPConnection, SMPConnection connection)
        {
            try
            {
                // BeginUpdate and EndUpdate bracket the insert, and the finally block runs
                // EndUpdate even if creating or adding the node throws.
                _view.BeginUpdate();
                SMPNode node = new SMPNode(this, uiSMPConnection, connection);
                base.UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                _view.EndUpdate();
            }
        }
    }

    /// <summary>
    /// A leaf row with no parent and no children, which shares the connection object it wraps, so
    /// edits change that object directly.
    /// </summary>
    internal class SMPNode : ITreeTableNode
    {
        private SMPConnection _connection;
        private uint _uiSMPConnection;
        private SMPConfigModel _model;

        public SMPNode(SMPConfigModel model, uint uiSMPConnection, SMPConnection connection)
        {
            _model = model;
            _connection = connection;
            _uiSMPConnection = uiSMPConnection;
        }

        public SMPConnection Connection
        {
            get { return _connection; }
        }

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
                case 0:
                    // A telegram type of 2 marks the connection as incoming, and any other value
                    // as outgoing.
                    if (_connection.uiTelegrampType == 2)
                    {
                        return _uiSMPConnection.ToString() + " " + strings.SMPConnectionInComing;
                    }
                    return _uiSMPConnection.ToString() + " " + strings.SMPConnectionOutGoing;
                case 1:
                    return _connection.uiLengthOfConnection.ToString();
                case 2:
                    // Shows the range as "min..max", for example "4..64".
                    return _connection.uiMinLengthOfContainer.ToString() + ".." + _connection.uiMaxLengthOfContainer.ToString();
                default:
                    return string.Empty;
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // A range whose minimum equals its maximum allows only one length, so the row stays
            // read-only. No column other than 1 is ever editable.
            return _connection.uiMinLengthOfContainer < _connection.uiMaxLengthOfContainer && nColumnIndex == 1;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 1)
            {
                ushort usLength = 0;
                // The text must parse as a ushort and lie inside the inclusive range. With a range
                // of 4..64, "32" is stored, while "70", "-1" or text that is not a number are
                // dropped without any message or event.
                if (ushort.TryParse(value.ToString(), out usLength) && usLength >= _connection.uiMinLengthOfContainer && usLength <= _connection.uiMaxLengthOfContainer)
                {
                    _connection.uiLengthOfConnection = usLength;
                    _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
                }
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }
}
