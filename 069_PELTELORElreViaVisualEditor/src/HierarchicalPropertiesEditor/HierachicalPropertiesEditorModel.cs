/*
 * Builds the editor's rows from the configuration's entries under an invisible sentinel node,
 * choosing the node class by the entry's interface. It maps the view's column indices to logical
 * columns through a ColumnCalculator made for the editor mode. The view's events are raised
 * through the Raise methods, while the internal events only carry requests outward. The tree
 * itself changes only through AddNode, InsertNodeBelow, Remove and RefreshTTVNode, all of which
 * locate rows by id starting from the sentinel.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;
    using System.Windows.Forms;
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// The interface editor's tree-table model: one row for each entry of the configuration (the
    /// description, categories with their children, properties, standard frame properties), in the
    /// configuration's order. Edits of a row and requests for new or removed rows are reported to the
    /// editor (NodeModified, NodeAdded, NodeAddedBelow, NodeRemoved), which changes the configuration
    /// and then this model.
    /// </summary>
    public class HierachicalPropertiesEditorModel : ITreeTableModel
    {
        /// <summary>
        /// Invisible root whose children are the top-level rows; id lookups and removals start from
        /// it.
        /// </summary>
        private readonly SentinelNode _sentinel;
        private readonly IHierarchicalPropertiesEditorHost _host;
        private readonly ErrorProvider _errorProvider;
        /// <summary>
        /// Made on the first request for a variable cell's editor and reused for every later one.
        /// </summary>
        private InputAssistantTextBoxTreeTableViewEditor _variableEditor;

        internal HierachicalPropertiesEditorModel(IHierarchicalProperties config, ObjectEntry baseEditorObject,
            IHierarchicalPropertiesEditorHost host, HierarchicalPropertiesEditorMode editorMode, ErrorProvider errorProvider)
        {
            _host = host;
            _errorProvider = errorProvider;
            EditorMode = editorMode;
            ColumnCalculator = new ColumnCalculator(editorMode);
            // The base editor object's project is used over the host's when one is given.
            ProjectHandle = baseEditorObject?.ProjectHandle ?? host.ProjectHandle;
            _sentinel = new SentinelNode(this);
            // A null configuration gives an empty tree.
            if (config != null)
            {
                foreach (IHierarchicalPropertiesNodeBase entry in config.Entries)
                    _sentinel.AddChild(CreateNode(entry));
            }
        }

        internal event EventHandler<NodeModifiedEventArgs> NodeModified;

        internal event EventHandler<NodeAddedEventArgs> NodeAdded;

        internal event EventHandler<NodeAddedBelowEventArgs> NodeAddedBelow;

        internal event EventHandler<NodeRemovedEventArgs> NodeRemoved;

        public event TreeTableModelEventHandler Changed;

        public event TreeTableModelEventHandler Inserted;

        public event TreeTableModelEventHandler Removed;

        public event TreeTableModelEventHandler StructureChanged;

        internal bool ReadOnly { get; set; }

        internal HierarchicalPropertiesEditorMode EditorMode { get; }

        internal int ProjectHandle { get; }

        internal ColumnCalculator ColumnCalculator { get; }

        public ITreeTableNode Sentinel => _sentinel;

        public int ColumnCount => ColumnCalculator.ColumnCount;

        public string GetColumnName(int nColumnIndex)
        {
            // The view index is mapped to a logical column first, so the headers follow the mode's
            // column layout; any logical column not listed is titled as the mapping type.
            switch (GetLogicalColumn(nColumnIndex))
            {
                case EditorColumns.TreeColumn: return Strings.HierarchicalPropertiesColumn_Property;
                case EditorColumns.Value: return Strings.HierarchicalPropertiesColumn_Value;
                case EditorColumns.Type: return Strings.HierarchicalPropertiesColumn_VariableType;
                case EditorColumns.Name: return Strings.HierarchicalPropertiesColumn_TextID;
                case EditorColumns.Description: return Strings.HierarchicalPropertiesColumn_DescriptionID;
                case EditorColumns.EditorType: return Strings.HierarchicalPropertiesColumn_EditorType;
                case EditorColumns.Variable: return Strings.HierarchicalPropertiesColumn_Variable;
                default: return Strings.HierarchicalPropertiesColumn_MappingType;
            }
        }

        public HorizontalAlignment GetColumnAlignment(int nColumnIndex) => HorizontalAlignment.Left;

        /// <summary>The view writes each cell's value as it is.</summary>
        public ITreeTableViewRenderer GetRenderer(int nColumnIndex) => null;

        /// <summary>A variable is typed with input assistance (the object's variables, no constants); every other cell
        /// as a text.</summary>
        public ITreeTableViewEditor GetEditor(int nColumnIndex)
        {
            // A read-only model offers no editor for any column.
            if (ReadOnly)
                return null;
            if (GetLogicalColumn(nColumnIndex) == EditorColumns.Variable)
            {
                // Errors are shown through the model's ErrorProvider, with its icon aligned middle
                // right at offset 0.
                return _variableEditor ?? (_variableEditor = new InputAssistantTextBoxTreeTableViewEditor(ProjectHandle, _host.ObjectGuid, false,
                    new ErrorProviderPositionConfiguration(_errorProvider, ErrorIconAlignment.MiddleRight, 0)));
            }
            // The static TextBox editor serves all other columns.
            return TextBoxTreeTableViewEditor.TextBox;
        }

        internal EditorColumns GetLogicalColumn(int nColumnIndex) => ColumnCalculator.GetLogicalColumn(nColumnIndex);

        public void RaiseChanged(TreeTableModelEventArgs e) => Changed?.Invoke(this, e);

        internal void RaiseInserted(TreeTableModelEventArgs e) => Inserted?.Invoke(this, e);

        internal void RaiseRemoved(TreeTableModelEventArgs e) => Removed?.Invoke(this, e);

        internal void RaiseStructureChanged(TreeTableModelEventArgs e) => StructureChanged?.Invoke(this, e);

        /// <summary>A row's cell was edited; oldDataEntry is its data before.</summary>
        internal void RaiseValueChanged(HierarchicalEditorNodeBase node, IHierarchicalPropertiesDataEntry oldDataEntry)
        {
            // A row without a parent gets index -1 and a null parent in the arguments.
            var args = new TreeTableModelEventArgs(node.Parent, node.Parent?.GetIndex(node) ?? -1, node);
            // The view is told first; NodeModified then carries the row, its old data and the same
            // arguments.
            RaiseChanged(args);
            NodeModified?.Invoke(this, new NodeModifiedEventArgs(node, oldDataEntry, args));
        }

        /// <summary>
        /// Only reports the request with the selected row's id; no row is created here.
        /// </summary>
        internal void RaiseNodeAdded(NodeType nodeType, long lSelectedNodeId) => NodeAdded?.Invoke(this, new NodeAddedEventArgs(nodeType, lSelectedNodeId));

        internal void RaiseNodeAddedBelow(NodeType nodeType, long lParentId) => NodeAddedBelow?.Invoke(this, new NodeAddedBelowEventArgs(nodeType, lParentId));

        internal void RaiseNodeRemoved(HierarchicalEditorNodeBase node) => NodeRemoved?.Invoke(this, new NodeRemovedEventArgs(node));

        internal HierarchicalEditorNodeBase FindNodeById(long lId) => _sentinel.FindChildById(lId);

        /// <summary>Shows the entry after the row with the id, on that row's level (not found: at the end of the top level).</summary>
        internal void AddNode(IHierarchicalPropertiesNodeBase entry, long lInsertAfterId)
        {
            // For a top-level row the parent is the sentinel itself: with rows A, B and C and B's
            // id, B is at index 1 and the entry is inserted at 2, between B and C.
            HierarchicalEditorNodeBase after = lInsertAfterId == -1 ? null : FindNodeById(lInsertAfterId);
            var parent = after?.Parent as HierarchicalEditorNodeBase;
            if (parent == null)
                _sentinel.AddChild(CreateNode(entry));
            else
                parent.InsertChild(parent.GetIndex(after) + 1, CreateNode(entry));
        }

        /// <summary>Shows the entry below the row with the id (-1: the top level), at the index (-1: last).</summary>
        internal void InsertNodeBelow(IHierarchicalPropertiesNodeBase entry, long lParentId, int iInsertIndex)
        {
            // An id that matches no row falls back to the top level, just like -1.
            HierarchicalEditorNodeBase parent = lParentId == -1 ? _sentinel : FindNodeById(lParentId) ?? _sentinel;
            // Indices 0 through ChildCount insert and anything else appends: with three children,
            // 3 inserts at the end through InsertChild and 5 appends through AddChild.
            if (iInsertIndex < 0 || iInsertIndex > parent.ChildCount)
                parent.AddChild(CreateNode(entry));
            else
                parent.InsertChild(iInsertIndex, CreateNode(entry));
        }

        internal void Remove(long lId) => _sentinel.RemoveChild(lId);

        /// <summary>The row of the entry shows the entry's data.</summary>
        internal void RefreshTTVNode(IHierarchicalPropertiesNodeBase updatedNode) => FindNodeById(updatedNode.Id)?.Update(updatedNode);

        /// <summary>
        /// The checks run in this order, so an entry implementing several of these interfaces gets
        /// the first match; anything else, including an unknown entry type, becomes a PropertyNode.
        /// </summary>
        private HierarchicalEditorNodeBase CreateNode(IHierarchicalPropertiesNodeBase entry)
        {
            if (entry is IHierarchicalDescriptionNode)
                return new DescriptionNode(this, entry);
            if (entry is IHierarchicalRootNode)
                return new CategoryRootNode(this, entry);
            if (entry is IHierarchicalStandardPropertyNode)
                return new StandardPropertyNode(this, entry);
            return new PropertyNode(this, entry);
        }
    }
}
