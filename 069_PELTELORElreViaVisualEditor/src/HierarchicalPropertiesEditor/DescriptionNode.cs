/*
 * Shows and edits a description entry in the tree. Its value column shows text-list content for
 * DescriptionId when that loads, otherwise the entry's generic value, and a placeholder when both
 * are empty. Reads and writes go to the node's cloned data entry, and SetValue raises a
 * value-changed event with a pre-edit clone. Update replaces the whole clone from the input and
 * raises a changed event relative to the model sentinel.
 */
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    class DescriptionNode : HierarchicalEditorDataEntryNode, IHasPlaceholderTexts
    {
        /// <summary>
        /// Gives an empty node (Id -1, so IsEmpty is true) with DataEntry left null; the accessors
        /// below throw until a DataEntry is assigned.
        /// </summary>
        public DescriptionNode(HierachicalPropertiesEditorModel model)
            : base(model)
        {
        }
        
        public DescriptionNode(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry) :
            base(model, entry)
        {
        }

        internal string Text { get { return DataEntry.Name; } set { DataEntry.Name = value; } }
        /// <summary>
        /// Reading calls ToString on GenericValue.Value, so a null value throws; writing stores the
        /// string itself as the value.
        /// </summary>
        internal string DefaultValue { get { return DataEntry.GenericValue.Value.ToString(); } set { DataEntry.GenericValue.Value = value; } }
        internal string DescriptionId { get { return DataEntry.DescriptionId; } set { DataEntry.DescriptionId = value; } }

        public override object GetValue(int nColumnIndex)
        {
            EditorColumns eColumns = GetLogicalColumn(nColumnIndex);
            switch (eColumns)
            {
                case EditorColumns.TreeColumn:
                    return Text;
                case EditorColumns.Value:
                    bool xTextListEntryFound;
                    // Falls back to DefaultValue when DescriptionId is blank or fails to load.
                    var value = GetTextListEntryOrDefault(DescriptionId, DefaultValue, out xTextListEntryFound);
                    // For example, DescriptionId "" with DefaultValue "" gives the placeholder,
                    // while a whitespace DescriptionId skips the lookup yet is not empty, so the
                    // empty DefaultValue is returned.
                    if (!xTextListEntryFound && string.IsNullOrEmpty(DescriptionId) && string.IsNullOrEmpty(DefaultValue))
                        return Strings.Hierarchical_CategoryNodeDefaultValueText; 
                    return value;
                case EditorColumns.Description:
                    if (string.IsNullOrEmpty(DescriptionId))
                        return Strings.Hierarchical_CategoryNodeDefaultDescriptionText;
                    return DescriptionId;
            }
            return string.Empty; 
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            IHierarchicalPropertiesDataEntry oldValue = DataEntryClone;
            EditorColumns eColumns = GetLogicalColumn(nColumnIndex);
            switch (eColumns)
            {
                case EditorColumns.TreeColumn:
                    Text = (string)value;
                    break;
                case EditorColumns.Value:
                    // Stores the string as the generic value, which DefaultValue later reads back
                    // through ToString.
                    DefaultValue = (string)value;
                    break;
                case EditorColumns.Description:
                    DescriptionId = (string)value;
                    break;
            }
            _model.RaiseValueChanged(this, oldValue);
        }

        public override bool IsEditable(int nColumnIndex)
        {
            if (!base.IsEditable(nColumnIndex))
                return false;

            bool xTextListEntryFound;
            switch (GetLogicalColumn(nColumnIndex))
            {
                case EditorColumns.Value:
                    // Only the found flag matters here; the value is editable only when
                    // DescriptionId does not resolve to text-list content.
                    GetTextListEntryOrDefault(DescriptionId, Text, out xTextListEntryFound);
                    return !xTextListEntryFound;
                case EditorColumns.Description:
                    return true;
                // The tree column and any other column are read-only on this node.
                default:
                    return false;
            }
        }
        
        public override void Update(IHierarchicalPropertiesNodeBase input)
        {
            // Takes a fresh clone of the input's data, so every field is replaced and later edits
            // here never reach the input's entry.
            DataEntry = (IHierarchicalPropertiesDataEntry)input.DataEntry.Clone();
            _model.RaiseChanged(new TreeTableModelEventArgs(Model.Sentinel, Model.Sentinel.GetIndex(this), this));
        }

        public bool IsPlaceholderDisplayed(int nColumnIndex)
        {
            switch (GetLogicalColumn(nColumnIndex))
            {
                case EditorColumns.Value:
                    // Depends on DefaultValue alone, whether or not DescriptionId loads.
                    return string.IsNullOrEmpty(DefaultValue);
                case EditorColumns.Description:
                    return string.IsNullOrEmpty(DescriptionId);
            }
            return false;
        }
    }
}
