// Stand-in for the host platform: the tree-table view. It shows its model's rows in a plain list
// view, child rows indented below their parent (always expanded), each cell as its column's
// renderer writes it. A click on an editable cell whose editor edits on one click sets the value
// the editor accepts. The layout switches have no effect here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class TreeTableView : UserControl, PropertyView2.ITreeTableView
    {
        private readonly ListView _list = new ListView { View = System.Windows.Forms.View.Details, FullRowSelect = true, Dock = DockStyle.Fill, HideSelection = false };
        private readonly Dictionary<ITreeTableNode, TreeTableViewNode> _nodes = new Dictionary<ITreeTableNode, TreeTableViewNode>();
        private readonly List<TreeTableViewNode> _rows = new List<TreeTableViewNode>();
        private ITreeTableModel _model;
        private int _nUpdate;

        public TreeTableView()
        {
            Controls.Add(_list);
            _list.SelectedIndexChanged += (s, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
            _list.ColumnClick += (s, e) => ColumnClick?.Invoke(this, e);
            _list.MouseClick += OnListMouseClick;
            _list.MouseDown += (s, e) => OnMouseDown(e);
        }

        public event EventHandler SelectionChanged;

        public event ColumnClickEventHandler ColumnClick;

        /// <summary>Before a cell is edited (Cancel keeps it unedited), after the edit, and after its value was set.</summary>
        public event TreeTableViewEditEventHandler BeforeEdit;

        public event TreeTableViewEditEventHandler AfterEdit;

        public event TreeTableViewEditEventHandler AfterEditAccepted;

        public ITreeTableModel Model
        {
            get => _model;
            set
            {
                if (_model != null)
                {
                    _model.Changed -= OnModelChanged;
                    _model.Inserted -= OnModelChanged;
                    _model.Removed -= OnModelChanged;
                    _model.StructureChanged -= OnModelChanged;
                }
                _model = value;
                if (_model != null)
                {
                    _model.Changed += OnModelChanged;
                    _model.Inserted += OnModelChanged;
                    _model.Removed += OnModelChanged;
                    _model.StructureChanged += OnModelChanged;
                }
                _nodes.Clear();
                Rebuild();
            }
        }

        /// <summary>The root rows.</summary>
        public TreeTableViewNodeCollection Nodes
        {
            get
            {
                EnsureCurrent();
                return new TreeTableViewNodeCollection(_rows.Where(r => r.Parent == null));
            }
        }

        public IList<TreeTableViewNode> SelectedNodes
        {
            get
            {
                EnsureCurrent();
                return _rows.Where(r => r.Selected).ToList();
            }
        }

        public TreeTableViewNode FocusedNode => _list.FocusedItem?.Tag as TreeTableViewNode;

        public bool ReadOnly { get; set; }

        /// <summary>The view's columns (their widths).</summary>
        public ListView.ColumnHeaderCollection Columns => _list.Columns;

        /// <summary>Widens the column to its cells' texts (and its header's, if asked).</summary>
        public void AdjustColumnWidth(int nColumnIndex, bool bIncludeHeader)
        {
            if (nColumnIndex >= 0 && nColumnIndex < _list.Columns.Count)
                _list.AutoResizeColumn(nColumnIndex, bIncludeHeader ? ColumnHeaderAutoResizeStyle.HeaderSize : ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>Whether the model's column has an editor.</summary>
        public bool IsColumnEditable(int nColumnIndex) => Model?.GetEditor(nColumnIndex) != null;

        /// <summary>The first row shown at the top of the view.</summary>
        public TreeTableViewNode TopNode
        {
            get => _list.TopItem?.Tag as TreeTableViewNode;
            set
            {
                if (value?.Item != null)
                    _list.TopItem = value.Item;
            }
        }

        public bool AllowColumnReorder { get; set; }
        public bool AutoRestoreSelection { get; set; }
        public bool DoNotShrinkColumnsAutomatically { get; set; }
        public bool ForceFocusOnClick { get; set; }
        public bool GridLines { get => _list.GridLines; set => _list.GridLines = value; }
        public ColumnHeaderStyle HeaderStyle { get => _list.HeaderStyle; set => _list.HeaderStyle = value; }
        public bool HideSelection { get; set; }
        public bool ImmediateEdit { get; set; }
        public int Indent { get; set; } = 20;
        public bool KeepColumnWidthsAdjusted { get; set; }
        public bool MultiSelect { get => _list.MultiSelect; set => _list.MultiSelect = value; }
        public bool NoSearchStrings { get; set; }
        public bool OnlyWhenFocused { get; set; }
        public bool OpenEditOnDblClk { get; set; }
        public bool Scrollable { get => _list.Scrollable; set => _list.Scrollable = value; }
        public bool ShowLines { get; set; }
        public bool ShowPlusMinus { get; set; }
        public bool ShowRootLines { get; set; }
        public bool ToggleOnDblClk { get; set; }

        public ITreeTableNode GetModelNode(TreeTableViewNode node) => node?.ModelNode;

        ListView.ColumnHeaderCollection PropertyView2.ITreeTableView.Columns2 => Columns;

        PropertyView2.ITreeTableNode PropertyView2.ITreeTableView.GetModelNode(PropertyView2.ITreeTableViewNode node) => GetModelNode(node as TreeTableViewNode) as PropertyView2.ITreeTableNode;

        public TreeTableViewNode GetNodeAt(int x, int y) => _list.GetItemAt(x, y)?.Tag as TreeTableViewNode;

        /// <summary>The row of the model node (null: not shown).</summary>
        public TreeTableViewNode GetViewNode(ITreeTableNode node)
        {
            EnsureCurrent();
            return _rows.FirstOrDefault(r => r.ModelNode == node);
        }

        /// <summary>The number of rows (every row is shown: the rows are always expanded).</summary>
        public int GetNodeCount(bool bVisibleOnly) => _rows.Count;

        public TreeTableViewNode GetNodeAtRow(int nRow) => _rows[nRow];

        /// <summary>The focused row, and its first column.</summary>
        public TreeTableViewNode GetFocusedNode(out int nColumnIndex)
        {
            nColumnIndex = 0;
            return FocusedNode;
        }

        /// <summary>The rows are always expanded.</summary>
        public void DeselectAll()
        {
            foreach (TreeTableViewNode row in _rows)
                row.Selected = false;
        }

        public void ExpandAll()
        {
        }

        public ImageList SmallImageList { get => _list.SmallImageList; set => _list.SmallImageList = value; }

        public void BeginUpdate()
        {
            _nUpdate++;
        }

        public void EndUpdate()
        {
            if (_nUpdate > 0 && --_nUpdate == 0)
                Rebuild();
        }

        /// <summary>Removes the model.</summary>
        public void Clear() => Model = null;

        public void DistributeColumnWidths(int[] weights)
        {
            int total = weights.Sum();
            for (int i = 0; i < _list.Columns.Count && i < weights.Length; i++)
                _list.Columns[i].Width = Math.Max(20, Width * weights[i] / Math.Max(1, total));
        }

        public void SetColumnHeaderSortOrderIcon(int nColumnIndex, SortOrder order)
        {
            if (nColumnIndex < 0 || nColumnIndex >= _list.Columns.Count || _model == null)
                return;
            string name = _model.GetColumnName(nColumnIndex);
            _list.Columns[nColumnIndex].Text = order == SortOrder.Ascending ? name + " ^" : order == SortOrder.Descending ? name + " v" : name;
        }

        public override void Refresh()
        {
            Rebuild();
            base.Refresh();
        }

        private void OnModelChanged(object sender, TreeTableModelEventArgs e)
        {
            if (_nUpdate == 0)
                Rebuild();
            else
                _bStale = true;
        }

        private bool _bStale;

        /// <summary>During an update the rows are shown again only when they are asked for (the model changed meanwhile).</summary>
        private void EnsureCurrent()
        {
            if (_bStale)
                Rebuild();
        }

        /// <summary>Shows the model's rows again; rows of the same model nodes keep their selection.</summary>
        private void Rebuild()
        {
            var selected = new HashSet<ITreeTableNode>(_rows.Where(r => r.Selected).Select(r => r.ModelNode));
            _bStale = false;
            _rows.Clear();
            _list.BeginUpdate();
            try
            {
                _list.Items.Clear();
                _list.Columns.Clear();
                if (_model == null)
                    return;
                for (int c = 0; c < _model.ColumnCount; c++)
                    _list.Columns.Add(_model.GetColumnName(c), 120, _model.GetColumnAlignment(c));
                var seen = new HashSet<ITreeTableNode>();
                AddRows(_model.Sentinel, null, 0, seen);
                foreach (ITreeTableNode gone in _nodes.Keys.Where(k => !seen.Contains(k)).ToList())
                    _nodes.Remove(gone);
                foreach (TreeTableViewNode row in _rows)
                    row.Item.Selected = selected.Contains(row.ModelNode);
            }
            finally
            {
                _list.EndUpdate();
                // Rows that are gone took their selection with them: the view says so (not when its model is cleared).
                if (_model != null && selected.Count > _rows.Count(r => r.Selected))
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void AddRows(ITreeTableNode parent, TreeTableViewNode parentRow, int nDepth, HashSet<ITreeTableNode> seen)
        {
            for (int i = 0; i < parent.ChildCount; i++)
            {
                ITreeTableNode child = parent.GetChild(i);
                if (child == null)
                    continue;
                seen.Add(child);
                if (!_nodes.TryGetValue(child, out TreeTableViewNode row))
                    _nodes[child] = row = new TreeTableViewNode(this, child, parentRow);
                var texts = Enumerable.Range(0, _model.ColumnCount).Select(c => _model.GetRenderer(c)?.GetStringRepresentation(row, c) ?? Convert.ToString(child.GetValue(c))).ToArray();
                texts[0] = new string(' ', 4 * nDepth) + texts[0];
                row.Item = new ListViewItem(texts) { Tag = row };
                _list.Items.Add(row.Item);
                _rows.Add(row);
                AddRows(child, row, nDepth + 1, seen);
            }
        }

        private void OnListMouseClick(object sender, MouseEventArgs e)
        {
            ListViewHitTestInfo hit = _list.HitTest(e.Location);
            var row = hit.Item?.Tag as TreeTableViewNode;
            if (row == null || hit.SubItem == null || ReadOnly)
                return;
            int nColumn = hit.Item.SubItems.IndexOf(hit.SubItem);
            ITreeTableViewEditor editor = _model.GetEditor(nColumn);
            if (editor == null || !row.ModelNode.IsEditable(nColumn) || !editor.OneClickEdit(row, nColumn))
                return;
            var before = new TreeTableViewEditEventArgs(row, nColumn, row.ModelNode.GetValue(nColumn));
            BeforeEdit?.Invoke(this, before);
            if (before.Cancel)
                return;
            bool bComplete = false;
            using (Control control = editor.BeginEdit(row, nColumn, '\0', ref bComplete))
            {
                object value = control != null && bComplete ? editor.AcceptEdit(row, control) : null;
                if (value != null)
                    EditCell(row, nColumn, value);
            }
        }

        /// <summary>Gives the cell the value as an accepted edit does (AfterEdit may cancel it).</summary>
        public void EditCell(TreeTableViewNode row, int nColumn, object value)
        {
            var after = new TreeTableViewEditEventArgs(row, nColumn, value);
            AfterEdit?.Invoke(this, after);
            if (after.Cancel)
                return;
            row.ModelNode.SetValue(nColumn, value);
            AfterEditAccepted?.Invoke(this, after);
        }

        /// <summary>The view's columns (their widths), as the newer view names them.</summary>
        public ListView.ColumnHeaderCollection Columns2 => Columns;

        /// <summary>A column's width changed.</summary>
        public event ColumnWidthChangedEventHandler ColumnWidthChanged
        {
            add => _list.ColumnWidthChanged += value;
            remove => _list.ColumnWidthChanged -= value;
        }

        /// <summary>An update (BeginUpdate) that ends when the handle is disposed.</summary>
        public UpdateHandleImpl UpdateHandle
        {
            get
            {
                BeginUpdate();
                return new UpdateHandleImpl(this);
            }
        }

        public sealed class UpdateHandleImpl : IDisposable
        {
            private TreeTableView _view;

            internal UpdateHandleImpl(TreeTableView view)
            {
                _view = view;
            }

            public void Dispose()
            {
                _view?.EndUpdate();
                _view = null;
            }
        }

        private readonly Dictionary<TreeTableViewNode, long> _editOffsets = new Dictionary<TreeTableViewNode, long>();

        /// <summary>Where (the selection's start and length, combined) an edit of the cell begins; the stand-in's edits
        /// end when they begin, so it only keeps the offset for the row.</summary>
        public void SetEditPositionOffset(TreeTableViewNode node, int nColumnIndex, long lOffset, bool bSelectAll)
        {
            if (node != null)
                _editOffsets[node] = lOffset;
        }

        public long GetEditPositionOffset(TreeTableViewNode node, int nColumnIndex)
            => node != null && _editOffsets.TryGetValue(node, out long lOffset) ? lOffset : 0;
    }
}
