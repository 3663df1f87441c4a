/*
 * Snapshot of one watch list entry's expression and display settings, taken either from a list
 * view item or parsed from a string. ToString and the string constructor use the same seven
 * comma-separated fields: expression, fore color as an ARGB int, collapsed flag, scope fore color
 * as an ARGB int, auto scale, binary view and trace grid. A saved string therefore reads back into
 * an equal snapshot. OptionsHelper stores these strings for each watch list.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using System.Drawing;
    using FenveZa.Application.TraceWatchlist.Controls;

    [System.Serializable]
    public struct TraceWatchItemSaveState
    {
        private bool _autoScale;
        private string _expression;
        private Color _foreColor;
        private bool _isCollapsed;
        private Color _scopeForeColor;
        private bool _showBinaryView;
        private bool _showTraceGrid;

        public TraceWatchItemSaveState(TraceWatchListViewItem item)
        {
            _autoScale = item.AutoScale;
            // Only the expression text is kept from the watch item, not the item itself.
            _expression = item.TraceWatchItem.Expression;
            _foreColor = item.ForeColor;
            _isCollapsed = item.IsCollapsed;
            _scopeForeColor = item.ScopeForeColor;
            _showBinaryView = item.ShowBinaryViewer;
            _showTraceGrid = item.ShowGrid;
        }

        public TraceWatchItemSaveState(string item)
        {
            // Expects at least seven fields in ToString order. Fewer fields throw
            // IndexOutOfRangeException, and numbers or flags that cannot be parsed throw as well.
            string[] items = item.Split(new char[] { ',' });
            _expression = items[0];
            _foreColor = Color.FromArgb(int.Parse(items[1]));
            _isCollapsed = bool.Parse(items[2]);
            _scopeForeColor = Color.FromArgb(int.Parse(items[3]));
            _autoScale = bool.Parse(items[4]);
            _showBinaryView = bool.Parse(items[5]);
            _showTraceGrid = bool.Parse(items[6]);
        }

        public bool AutoScale
        {
            get
            {
                return _autoScale;
            }
            set
            {
                _autoScale = value;
            }
        }

        public string Expression
        {
            get
            {
                return _expression;
            }
            set
            {
                _expression = value;
            }
        }

        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                _foreColor = value;
            }
        }

        public bool IsCollapsed
        {
            get
            {
                return _isCollapsed;
            }
            set
            {
                _isCollapsed = value;
            }
        }

        public Color ScopeForeColor
        {
            get
            {
                return _scopeForeColor;
            }
            set
            {
                _scopeForeColor = value;
            }
        }

        public bool ShowBinaryView
        {
            get
            {
                return _showBinaryView;
            }
            set
            {
                _showBinaryView = value;
            }
        }

        public bool ShowTraceGrid
        {
            get
            {
                return _showTraceGrid;
            }
            set
            {
                _showTraceGrid = value;
            }
        }

        public override string ToString()
        {
            // For example, expression x with black text, expanded, a DodgerBlue scope and all
            // flags true gives "x,-16777216,False,-14774017,True,True,True"; bool.Parse accepts
            // these True and False forms.
            return string.Format("{0},{1},{2},{3},{4},{5},{6}", _expression, _foreColor.ToArgb(), _isCollapsed, _scopeForeColor.ToArgb(), _autoScale, _showBinaryView, _showTraceGrid);
        }
    }
}
