namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// A property row: the property's name, value, variable type, text id, description id, editor type,
    /// variable and mapping type, each in its column.
    /// </summary>
    internal class PropertyNode : HierarchicalEditorDataEntryNode, IHasPlaceholderTexts
    {
        public PropertyNode(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry)
            : base(model, entry)
        {
            foreach (IHierarchicalPropertiesNodeBase child in entry.Children)
            {
                AddChild(child is IHierarchicalRootNode ? (HierarchicalEditorNodeBase)new CategoryRootNode(model, child) : new PropertyNode(model, child));
            }
        }

        public override object GetValue(int nColumnIndex)
        {
            switch (GetLogicalColumn(nColumnIndex))
            {
                case EditorColumns.TreeColumn:
                    return DataEntry.Name;
                case EditorColumns.Value:
                    return Convert.ToString(DataEntry.GenericValue.Value);
                case EditorColumns.Type:
                    return DataEntry.VariableType;
                case EditorColumns.Name:
                    return string.IsNullOrEmpty(DataEntry.TextId) ? Strings.Hierarchical_CategoryNodeDefaultTextIdText : DataEntry.TextId;
                case EditorColumns.Description:
                    return string.IsNullOrEmpty(DataEntry.DescriptionId) ? Strings.Hierarchical_CategoryNodeDefaultDescriptionText : DataEntry.DescriptionId;
                case EditorColumns.EditorType:
                    return DataEntry.GenericValue.EditorType.ToString();
                case EditorColumns.Variable:
                    return DataEntry.Variable;
                case EditorColumns.MappingType:
                    return DataEntry.MappingType.ToString();
            }
            return string.Empty;
        }

        /// <summary>The editor type and mapping type are set by their names.</summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            IHierarchicalPropertiesDataEntry oldValue = DataEntryClone;
            string stValue = Convert.ToString(value) ?? string.Empty;
            switch (GetLogicalColumn(nColumnIndex))
            {
                case EditorColumns.TreeColumn:
                    DataEntry.Name = stValue;
                    break;
                case EditorColumns.Value:
                    DataEntry.GenericValue.Value = value;
                    break;
                case EditorColumns.Type:
                    DataEntry.VariableType = stValue;
                    break;
                case EditorColumns.Name:
                    DataEntry.TextId = stValue;
                    break;
                case EditorColumns.Description:
                    DataEntry.DescriptionId = stValue;
                    break;
                case EditorColumns.EditorType:
                    DataEntry.GenericValue.EditorType = (EditorType)Enum.Parse(typeof(EditorType), stValue, true);
                    break;
                case EditorColumns.Variable:
                    DataEntry.Variable = stValue;
                    break;
                case EditorColumns.MappingType:
                    DataEntry.MappingType = (MappingType)Enum.Parse(typeof(MappingType), stValue, true);
                    break;
            }
            _model.RaiseValueChanged(this, oldValue);
        }

        public override void Update(IHierarchicalPropertiesNodeBase input)
        {
            DataEntry = (IHierarchicalPropertiesDataEntry)input.DataEntry.Clone();
            _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent?.GetIndex(this) ?? -1, this));
        }

        public override int GetIndex(ITreeTableNode node) => _children.IndexOf(node);

        public override bool RemoveChild(long lIdToRemove)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                var child = (HierarchicalEditorNodeBase)GetChild(i);
                if (child.Id == lIdToRemove)
                {
                    RemoveAt(i);
                    return true;
                }
                if (child.RemoveChild(lIdToRemove))
                    return true;
            }
            return false;
        }

        public bool IsPlaceholderDisplayed(int nColumnIndex)
        {
            switch (GetLogicalColumn(nColumnIndex))
            {
                case EditorColumns.Name:
                    return string.IsNullOrEmpty(DataEntry.TextId);
                case EditorColumns.Description:
                    return string.IsNullOrEmpty(DataEntry.DescriptionId);
            }
            return false;
        }
    }
}
