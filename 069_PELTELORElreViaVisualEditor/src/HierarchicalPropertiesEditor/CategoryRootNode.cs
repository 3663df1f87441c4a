/*
 * Builds and edits one category in the hierarchical properties tree. The constructor recursively
 * mirrors the source entry's children: it makes a nested category node for each root-type child, a
 * PropertyNode for each property-type child, and skips any other kind. Values for the tree, name
 * and description columns are read from and written to the node's own cloned data entry. Each
 * SetValue raises a value-changed event carrying a clone taken before the edit. Name and
 * description fall back to placeholder strings when their IDs are empty. RemoveChild and GetIndex
 * search the whole subtree below this node.
 */
using System;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    class CategoryRootNode : HierarchicalEditorDataEntryNode, IHasPlaceholderTexts
    {
        public CategoryRootNode(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry)
            : base(model, entry)
        {
            foreach (IHierarchicalPropertiesNodeBase child in entry.Children)
            {
                // The root-node interface is tested first, so a child that implements both
                // interfaces becomes a category.
                if (child is IHierarchicalRootNode)
                {
                    AddChild(new CategoryRootNode(model, child));
                }
                else if (child is IHierarchicalPropertyNode)
                {
                    AddChild(new PropertyNode(model, child));
                }
            }
        }

        /// <summary>
        /// These accessors pass through to the cloned DataEntry, not to the entry given to the
        /// constructor.
        /// </summary>
        internal string Text { get { return DataEntry.Name; } set { DataEntry.Name = value; } }
        internal string TextId { get { return DataEntry.TextId; } set { DataEntry.TextId = value; } }
        internal string DescriptionId { get { return DataEntry.DescriptionId; } set { DataEntry.DescriptionId = value; } }

        /// <summary>
        /// Takes a logical column, not a raw index like IsPlaceholderDisplayed; every column other
        /// than Description and Name, including the tree column, yields false.
        /// </summary>
        internal bool UsePlaceholderText(EditorColumns column)
        {
            bool bUsePlaceholderText = false;
            if (column == EditorColumns.Description)
            {
                bUsePlaceholderText = string.IsNullOrEmpty(DescriptionId);
            }
            else if (column == EditorColumns.Name)
            {
                bUsePlaceholderText = string.IsNullOrEmpty(TextId);
            }
            return bUsePlaceholderText;
        }

        public override object GetValue(int nColumnIndex)
        {
            EditorColumns eColumns = GetLogicalColumn(nColumnIndex);
            switch (eColumns)
            {
                case EditorColumns.TreeColumn:
                    bool xTextListEntryFound;
                    // Shows the text-list content for TextId when it loads, otherwise Text; the
                    // found flag is not used here.
                    return GetTextListEntryOrDefault(TextId, Text, out xTextListEntryFound);
                case EditorColumns.Name:
                    if (!String.IsNullOrEmpty(TextId))
                        return TextId;
                    // Returned when TextId is null or empty; IsPlaceholderDisplayed reports the
                    // same condition so callers can tell it from a real ID.
                    return Strings.Hierarchical_CategoryNodeDefaultTextIdText;
                case EditorColumns.Description:
                    if (!String.IsNullOrEmpty(DescriptionId))
                        return DescriptionId;
                    return Strings.Hierarchical_CategoryNodeDefaultDescriptionText;
            }
            // Columns without a case, such as Value, show an empty string.
            return string.Empty; 
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            // The clone is taken before any assignment so the event carries the pre-edit state;
            // taken afterwards, it would equal the new state.
            IHierarchicalPropertiesDataEntry oldValue = DataEntryClone;
            EditorColumns eColumns = GetLogicalColumn(nColumnIndex);
            switch (eColumns)
            {
                case EditorColumns.TreeColumn:
                    // The casts throw InvalidCastException for non-string values; a null value
                    // passes the cast and stores null.
                    Text = (string)value;
                    break;
                case EditorColumns.Name:
                    TextId = (string)value;
                    break;
                case EditorColumns.Description:
                    DescriptionId = (string)value;
                    break;
            }
            // Raised for every column, including ones that matched no case and changed nothing.
            _model.RaiseValueChanged(this, oldValue);
        }

        public override bool IsEditable(int nColumnIndex)
        {
            if (!base.IsEditable(nColumnIndex))
                return false;

            bool xTextListEntryFound;
            EditorColumns eColumn = GetLogicalColumn(nColumnIndex);
            switch (eColumn)
            {
                case EditorColumns.TreeColumn:
                    // The label is editable only when TextId does not resolve to text-list
                    // content; for example, an empty TextId makes the lookup return early with
                    // found false, so the label is editable.
                    GetTextListEntryOrDefault(TextId, TextId, out xTextListEntryFound);
                    return !xTextListEntryFound;
                case EditorColumns.Name:
                case EditorColumns.Description:
                    return true;
            }
            // All other columns are read-only for categories.
            return false;
        }

        public override void Update(IHierarchicalPropertiesNodeBase input)
        {
            // Copies the three fields into the existing entry instead of replacing it, so the
            // entry's other fields keep their current values.
            Text = input.DataEntry.Name;
            TextId = input.DataEntry.TextId;
            DescriptionId = input.DataEntry.DescriptionId;
            // The event's parent is always the model sentinel, and its index comes from
            // Sentinel.GetIndex, which searches recursively.
            _model.RaiseChanged(new TreeTableModelEventArgs(Model.Sentinel, Model.Sentinel.GetIndex(this), this));
        }

        public override bool RemoveChild(long lIdToRemove)
        {
            // Depth-first: each child is compared by Id before its own subtree is searched, and
            // the first match ends the search.
            foreach (var childObj in _children)
            {
                var child = childObj as HierarchicalEditorNodeBase;
                if (child != null)
                {
                    if (child.Id == lIdToRemove)
                    {
                        // The event is raised before removal so IndexOf still finds the child's
                        // position.
                        _model.RaiseRemoved(new TreeTableModelEventArgs(this, _children.IndexOf(child), child));
                        _children.Remove(child);
                        // Returning at once leaves the foreach before it can advance over the
                        // modified list, which would throw.
                        return true;
                    }

                    if (child.RemoveChild(lIdToRemove))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override int GetIndex(ITreeTableNode node)
        {
            // Direct children return their own position.
            int iIdx = _children.IndexOf(node);
            if (iIdx != -1)
            {
                return iIdx;
            }

            foreach (var child in _children)
            {
                // Recursion yields the index within whichever list holds the node, not a position
                // under this node; for example, a node at position 2 of a nested category gives 2.
                int iIdxSub = child.GetIndex(node);
                if (iIdxSub != -1)
                    return iIdxSub;
            }
            return -1;
        }

        /// <summary>
        /// Only Name and Description have placeholders, matching the fallbacks in GetValue.
        /// </summary>
        public bool IsPlaceholderDisplayed(int nColumnIndex)
        {
            EditorColumns eColumn = GetLogicalColumn(nColumnIndex);
            switch (eColumn)
            {
                case EditorColumns.Name:
                    return String.IsNullOrEmpty(TextId);
                case EditorColumns.Description:
                    return String.IsNullOrEmpty(DescriptionId);
            }
            return false;
        }
    }
}
