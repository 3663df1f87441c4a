/*
 * Edits a standard frame property through its tree column as an index into the filtered list of
 * standard property names. GetValue maps the stored property text to its display name and returns
 * that name's index in the list. SetValue maps a chosen index back to a name and resolves it to
 * the stored property text. That text lives in its own field, taken from the entry's name at
 * construction and on Update, not in the cloned DataEntry.
 */
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    class StandardPropertyNode : HierarchicalEditorDataEntryNode
    {
        private string _stText;

        public StandardPropertyNode(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry)
            : base(model, entry)
        {
            _stText = entry.DataEntry.Name;
        }

        internal string Text { get { return _stText; } }

        public override object GetValue(int nColumnIndex)
        {
            EditorColumns eColumn = GetLogicalColumn(nColumnIndex);
            if (eColumn == EditorColumns.TreeColumn)
            {
                // The tree column yields an int index, not text; every other column shows an empty
                // string.
                return GetStandardPropertyIndex();
            }
            return string.Empty;
        }

        private object GetStandardPropertyIndex()
        {
            var helper = APEnvironment.CreateLocalizedPropertiesHelper();
            var listProperties = HierarchicalStandardPropertiesUtils.GetFilteredStandardFrameProperties(_model.Sentinel, this, Model.EditorMode);
            string nameFromNode = string.Empty;
            string stPropertyName;
            ITypeNode typeNode = HierarchicalStandardPropertiesUtils.FindStandardFramePropertyNode(Text, out stPropertyName, false);
            // The display name comes from the matching type node; the input handler member has no
            // type node and uses the helper's input configuration name; any other unmatched text
            // leaves the name empty.
            if (typeNode != null)
                nameFromNode = helper.GetNameFromVisibleNode(typeNode);
            else if (Text == "m_pInputHandler")
                nameFromNode = helper.InputConfiguration;
            // FindIndex gives -1 when the name is not in the filtered list, for example when it is
            // empty.
            return listProperties.FindIndex(t => t == nameFromNode);
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            IHierarchicalPropertiesDataEntry oldValue = DataEntryClone;
            // Without a primary project, nothing is stored and no event is raised.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                if (GetLogicalColumn(nColumnIndex) == EditorColumns.TreeColumn)
                {
                    // The resolved property text is written to _stText through the out parameter;
                    // an out-of-range index passes an empty string.
                    HierarchicalStandardPropertiesUtils.FindStandardFramePropertyNode(SetStandardPropertyFromIndex(value), out _stText, true);
                }
                _model.RaiseValueChanged(this, oldValue);
            }
        }

        private string SetStandardPropertyFromIndex(object value)
        {
            var listProperties = HierarchicalStandardPropertiesUtils.GetFilteredStandardFrameProperties(_model.Sentinel, this, Model.EditorMode);
            // Unboxing cast: value must be a boxed int, or this throws InvalidCastException.
            var iIndex = (int)value;
            if (iIndex >= 0 && iIndex < listProperties.Count)
                return listProperties[iIndex];
            else
                return string.Empty;
        }

        public override bool IsEditable(int nColumnIndex)
        {
            if (!base.IsEditable(nColumnIndex))
                return false;

            // Only the tree column can change, and only for properties missing from the unfiltered
            // standard list.
            return GetLogicalColumn(nColumnIndex) == EditorColumns.TreeColumn
                && !HierarchicalStandardPropertiesUtils.GetStandardFrameProperties(false, false, Model.EditorMode).Contains(Text);
        }

        public override void Update(IHierarchicalPropertiesNodeBase input)
        {
            // Only the text is refreshed; the cloned DataEntry keeps its constructor-time
            // contents.
            _stText = input.DataEntry.Name;
            _model.RaiseChanged(new TreeTableModelEventArgs(Model.Sentinel, Model.Sentinel.GetIndex(this), this));
        }
    }
}
