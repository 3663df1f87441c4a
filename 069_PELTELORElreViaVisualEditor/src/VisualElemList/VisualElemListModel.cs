/*
 * A tree-table model lists visual elements as root rows across nine columns, each with its own
 * renderer and editor, together with the renderer, editor and cell data types used by the
 * access-rights and tab-order columns. Load compares the incoming nodes with the held array by
 * count and by element Id at each position. On any difference it clears and reinserts every row;
 * otherwise it copies selection and item into the existing nodes and raises a change event for
 * each row. BeginUpdate and EndUpdate keep a nesting counter, ElementValueChanged is raised only
 * while that counter is zero, and Load wraps its work in such a pair. GetNodeFromId and
 * UpdateSelection work on the array kept by the last reloading Load.
 */
using _3S.ElreVia.Controls.Controls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
    public class VisualElemListModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Nodes kept from the last full reload. They are used for Id lookup, selection sync and
        /// in-place updates, and the array is null until the first Load.
        /// </summary>
        private IVisualElemListNode[] _nodes;

        /// <summary>
        /// Nesting depth of BeginUpdate calls; EndUpdate never lets it drop below zero.
        /// </summary>
        private int _nUpdateCount;
        private bool _bReadOnly = false;
        /// <summary>
        /// Whether the last Load rebuilt every row; it starts true.
        /// </summary>
        private bool _bReloadAll = true;
        /// <summary>
        /// -1 means no column has been sorted yet, which SortByColumn uses to choose the first
        /// direction.
        /// </summary>
        private int _iLastSortedColumn = -1;
        private bool _bLastSortedAscending = false;

        public VisualElemListModel()
        {
            string stColumnElementType = VisualElemListStrings.ElementType;
            string stColumnPositionX = VisualElemListStrings.ElementPositionX;
            string stColumnPositionY = VisualElemListStrings.ElementPositionY;
            string stColumnWidth = VisualElemListStrings.ElementPositionWidth;
            string stColumnHeight = VisualElemListStrings.ElementPositionHeight;
            string stColumnId = VisualElemListStrings.ElementId;
            string stColumnName = VisualElemListStrings.ElementName;
            string stColumnAccessRights = VisualElemListStrings.ElementAccessRights;
            string stColumnTabOrder = VisualElemListStrings.ElementTabOrder;

            // Columns are added in order, so their indices run from 0 for the element type to 8
            // for the tab order. Each call passes a header, an alignment, a renderer, an editor
            // and a flag, which is true for X, Y, width, height, name and tab order.
            base.UnderlyingModel.AddColumn(
                    stColumnElementType,
                    HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false
                );
            base.UnderlyingModel.AddColumn(
                    stColumnPositionX,
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true
                );

            base.UnderlyingModel.AddColumn(
                    stColumnPositionY,
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true
                );

            base.UnderlyingModel.AddColumn(
                    stColumnWidth,
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true
                );

            base.UnderlyingModel.AddColumn(
                    stColumnHeight,
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true
                );

            base.UnderlyingModel.AddColumn(
                    stColumnId,
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false
                );

            base.UnderlyingModel.AddColumn(
                    stColumnName,
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true
                );

            // The access-rights column draws only a centred padlock icon through the shared
            // SingleIconTreeTableViewRenderer instance.
            base.UnderlyingModel.AddColumn(
                    stColumnAccessRights,
                    HorizontalAlignment.Center, SingleIconTreeTableViewRenderer.Padlock, IconTextBoxTreeTableViewEditor.TextBox, false
                );
            
            // The tab-order column gets its own renderer and editor instances, which read and
            // write ConfigurableFontStyleLabelCellData.
            base.UnderlyingModel.AddColumn(
                    stColumnTabOrder,
                    HorizontalAlignment.Left, new ConfigurableFontStyleLabelTreeTableViewRenderer(), new ConfigurableFontStyleTreeTableViewEditor(), true
                );
        }

        /// <summary>
        /// Records only the sort column and direction; no rows are reordered here. Negative indices
        /// are ignored. Repeating a column toggles the direction, and a new column starts
        /// descending only when nothing was sorted before: column 2 first gives false, column 2
        /// again gives true, and then column 3 gives true.
        /// </summary>
        public void SortByColumn(int iColumnIndex)
        {

            if (iColumnIndex < 0)
                return;


            if (_iLastSortedColumn == iColumnIndex)
            {
                _bLastSortedAscending = !_bLastSortedAscending;
            }
            else
            {
                if (_iLastSortedColumn == -1)
                    _bLastSortedAscending = false;
                else
                    _bLastSortedAscending = true;
            }
            _iLastSortedColumn = iColumnIndex;

        }

        //==================================================================	
        // Properties
        //==================================================================	
        public bool ReadOnly
        {
            get { return _bReadOnly; }
            set { _bReadOnly = value; }
        }

        //==================================================================	
        // Interface
        //==================================================================	
        public void RaiseInserted(ITreeTableNode node)
        {
            // A null node throws. The index comes from the parent, or from the sentinel for root
            // nodes, and the event carries the parent, which is null for roots.
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
			
            int iIndex = -1;

            if (node.Parent != null)
            {
                iIndex = node.Parent.GetIndex(node);
            }
            else
            {
                iIndex = UnderlyingModel.Sentinel.GetIndex(node);
            }

            TreeTableModelEventArgs p_eArgs = new TreeTableModelEventArgs(
                                                  node.Parent,
                                                  iIndex,
                                                  node);

            base.RaiseInserted(p_eArgs);
        }



        /// <summary>
        /// Works like RaiseInserted, except that the event's first argument is the node itself
        /// rather than its parent.
        /// </summary>
        public void RaiseChanged(ITreeTableNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            int iIndex = -1;

            if (node.Parent != null)
            {
                iIndex = node.Parent.GetIndex(node);
            }
            else
            {
                iIndex = UnderlyingModel.Sentinel.GetIndex(node);
            }

            TreeTableModelEventArgs p_eArgs = new TreeTableModelEventArgs(
                                                  node,
                                                  iIndex,
                                                  node);

            base.RaiseChanged(p_eArgs);
        }


        /// <summary>
        /// Left empty; EndUpdate calls it when the outermost update closes.
        /// </summary>
        public void OnAllValuesChanged(EventArgs e)
        {
        }

        public void BeginUpdate()
        {
            _nUpdateCount++;
        }

        public void EndUpdate()
        {
            // Extra EndUpdate calls leave the counter at zero, and reaching zero triggers
            // OnAllValuesChanged.
            _nUpdateCount = Math.Max(0, _nUpdateCount - 1);
            if (_nUpdateCount == 0)
            {
                this.OnAllValuesChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// VisualElemListNode instances get a back reference to this model. Root nodes are inserted
        /// into the underlying model at the given index, while child nodes are not inserted; only
        /// an insert event for their current position is raised.
        /// </summary>
        public IVisualElemListNode Insert(int index, IVisualElemListNode node)
        {
            if (node is VisualElemListNode)
            {
                ((VisualElemListNode)node).Model = this;
            }

            if (node.ParentNode == null)
            {
                this.UnderlyingModel.InsertRootNode(index, (ITreeTableNode)node);
            }
            else
            {
                RaiseInserted((ITreeTableNode)node);
            }
            return node;
        }

        /// <summary>
        /// Both overloads remove root nodes from the underlying model only and leave _nodes
        /// unchanged.
        /// </summary>
        public void Remove(int nIndex)
        {
            this.UnderlyingModel.RemoveRootNode(nIndex);
        }

        public void Remove(VisualElemListNode node)
        {
            this.UnderlyingModel.RemoveRootNode(node);
        }

        public event EventHandler ElementValueChanged;

        /// <summary>
        /// Does a linear search by Item.Id and returns the first match, or null when nothing is
        /// loaded or no Id matches.
        /// </summary>
        public IVisualElemListNode GetNodeFromId(int nId)
        {
            if ((_nodes != null) && (_nodes.Length > 0))
            {
                for (int i = 0; i < _nodes.Length; i++)
                {
                    if (_nodes[i].Item.Id == nId)
                    {
                        return _nodes[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// With bSelect true, every node flagged Selected is selected and focused in column iIndex,
        /// and the first such node is scrolled into view and focused again last. With bSelect
        /// false, every node is deselected. Nodes without a view node are skipped.
        /// </summary>
        public void UpdateSelection(
                TreeTableView treeTableView,
                bool bSelect,
                int iIndex)
        {
            if (_nodes == null)
            {
                return;
            }

            TreeTableViewNode viewNode = null;

            for (int i = 0; i < _nodes.Length; i++)
            {
                TreeTableViewNode node = treeTableView.GetViewNode((ITreeTableNode)_nodes[i]);
                if (node == null)
                {
                    continue;
                }
                if (bSelect)
                {
                    if (_nodes[i].Selected)
                    {
                        node.Selected = true;
                        node.Focus(iIndex);
                        if (viewNode == null)
                        {
                            viewNode = node;
                        }
                    }
                }
                else
                {
                    node.Selected = false;
                }
            }

            if (viewNode != null)
            {
                viewNode.EnsureVisible(0);
                viewNode.Selected = true;
                viewNode.Focus(iIndex);
            }
        }

        public void Load(
                IVisualElemListNode[] nodes,
                TreeTableView treeTableView)
        {
            try
            {
                this.BeginUpdate();
                _bReloadAll = false;

                if (_nodes != null)
                {
                    // A full reload happens when the count differs or any position holds a
                    // different Id. The same Ids in the same order keep the existing node objects
                    // and update them in place.
                    if (_nodes.Length != nodes.Length)
                    {
                        _bReloadAll = true;
                    }
                    else
                    {
                        for (int i = 0; i < nodes.Length; i++)
                        {
                            if (_nodes[i].Item.Id != nodes[i].Item.Id)
                            {
                                _bReloadAll = true;
                            }
                        }
                    }
                }
                else
                {
                    _bReloadAll = true;
                }

                if (_bReloadAll == true)
                {
                    this.UnderlyingModel.ClearRootNodes();
                }
                if (nodes.Length > 0)
                {
                    if ((nodes != null) && (nodes.Length > 0))
                    {

                        for (int i = 0; i < nodes.Length; i++)
                        {
                            if (_bReloadAll)
                            {
                                // Reloaded nodes are appended at the sentinel's current child
                                // count, which keeps the incoming order.
                                this.Insert(Sentinel.ChildCount, nodes[i]);
                            }
                            else
                            {
                                // In-place updates copy the selection and the item into the held
                                // node and raise a change event, so the view keeps its existing
                                // rows.
                                _nodes[i].Selected = nodes[i].Selected;
                                _nodes[i].Item = nodes[i].Item;
                                this.RaiseChanged((ITreeTableNode)_nodes[i]);
                            }
                        }
                    }
                    if (_bReloadAll)
                    {
                        _nodes = nodes;
                    }
                }
                // The held array is replaced only on a full reload; an in-place update keeps the
                // old node objects.
                if (_bReloadAll)
                {
                    _nodes = nodes;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // EndUpdate runs even when an exception is caught above, so the BeginUpdate at the
                // start stays balanced.
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Value-change notifications are dropped while any BeginUpdate is open, for example during
        /// Load.
        /// </summary>
        public void OnElementValueChanged(EventArgs e)
        {
            if (_nUpdateCount == 0 && this.ElementValueChanged != null)
            {
                this.ElementValueChanged(this, e);
            }
        }
    }
    /// <summary>
    /// Draws only the image from IconLabelTreeTableViewCellData and no text. A single shared
    /// instance is exposed as Padlock.
    /// </summary>
    public class SingleIconTreeTableViewRenderer : ITreeTableViewRenderer
    {
        private static ITreeTableViewRenderer s_Padlock = new SingleIconTreeTableViewRenderer();

        public static ITreeTableViewRenderer Padlock
        {
            get { return s_Padlock; }
        }

        public void DrawCell(
                TreeTableViewNode node, int nColumnIndex,
                System.Drawing.Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            if (node.View == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            IconLabelTreeTableViewCellData data = 
                    node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;

            // get the whole bounding box                                
            System.Drawing.Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.StaticCell);

            if ((data != null) && (data.Image != null))
            {
                // draw the image if at least all of it would fit within the cell
                if (r.Width > SystemInformation.SmallIconSize.Width + 4)
                {
                    // The icon is centred horizontally, and vertically with a 1 pixel downward
                    // offset, and it is drawn only when the cell is wider than the icon plus 4.
                    // For a 60 wide cell and a 16 wide icon, dx = 30 - 8 = 22.
                    int dx = (r.Width / 2 - SystemInformation.SmallIconSize.Width / 2);
                    g.DrawImageUnscaled(
                            data.Image,
                            r.Left + dx,
                            r.Top + 1 + (r.Height - SystemInformation.SmallIconSize.Height) / 2,
                            SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
                }
            }
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return string.Empty;
        }

        public int GetPreferredWidth(TreeTableViewNode node,
                                     int nColumnIndex, System.Drawing.Graphics g)
        {
            // The preferred width is exactly the small icon width, with no padding.
            return SystemInformation.SmallIconSize.Width;
        }

        public System.Drawing.Rectangle GetEditableArea(
                                        TreeTableViewNode node, int nColumnIndex,
                // not used
                                        System.Drawing.Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            // The whole edit portion is editable; g is not needed.
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Edit);
        }
    }

    public class ConfigurableFontStyleLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public ConfigurableFontStyleLabelTreeTableViewRenderer()
            : base(false, true)
        {
        }

        /// <summary>
        /// Uses the font style stored in ConfigurableFontStyleLabelCellData when the cell holds
        /// one, and the base style otherwise.
        /// </summary>
        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            System.Diagnostics.Debug.Assert(node != null);
            ConfigurableFontStyleLabelCellData data =
                    node.CellValues[nColumnIndex] as ConfigurableFontStyleLabelCellData;
            if (data != null)
            {
                return data.FontStyle;
            }
            return base.GetFontStyle(node, nColumnIndex);
        }

        /// <summary>
        /// Expects every value to be ConfigurableFontStyleLabelCellData: any other type throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        protected override string ConvertToString(object value)
        {
            return ((ConfigurableFontStyleLabelCellData)value).Value;
        }
    }

    public class ConfigurableFontStyleTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        protected override object ConvertFromString(string stText, Type type)
        {
            // Typed text always becomes bold cell data, so an edited tab-order entry is drawn bold
            // by the matching renderer.
            return new ConfigurableFontStyleLabelCellData()
            {
                Value = stText,
                FontStyle = System.Drawing.FontStyle.Bold
            };
        }

        protected override string ConvertToString(object value)
        {
            return ((ConfigurableFontStyleLabelCellData)value).Value;
        }
    }

    /// <summary>
    /// Cell value for the tab-order column, holding the shown text and the font style it is drawn
    /// with.
    /// </summary>
    public class ConfigurableFontStyleLabelCellData : Component
    {
        public string Value;
        public System.Drawing.FontStyle FontStyle;

        /// <summary>
        /// The text form is the stored Value, which is null if it was never set.
        /// </summary>
        public override string ToString()
        {
            TypeDescriptor.GetConverter(this, true);
            TypeDescriptor.GetConverter(this.GetType());
            TypeDescriptor.GetComponentName(this);
            return Value;
        }
    }
}
