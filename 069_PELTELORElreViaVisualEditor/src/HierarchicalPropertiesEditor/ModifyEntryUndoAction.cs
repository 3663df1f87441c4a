namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.UndoManager;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// Writes a row's edited data into its entry (a standard property row: its chosen property's name);
    /// Undo writes the entry's data as it was before.
    /// </summary>
    internal class ModifyEntryUndoAction : AbstractUndoAction
    {
        private readonly HierarchicalPropertiesEditor _editor;
        private readonly long _lId;
        private readonly IHierarchicalPropertiesDataEntry _newData;
        private IHierarchicalPropertiesDataEntry _oldData;

        internal ModifyEntryUndoAction(HierarchicalPropertiesEditor editor, HierarchicalEditorNodeBase node)
        {
            _editor = editor;
            _lId = node.Id;
            _newData = ((HierarchicalEditorDataEntryNode)node).DataEntryClone;
            if (node is StandardPropertyNode standardPropertyNode)
                _newData.Name = standardPropertyNode.Text;
        }

        public override object Redo()
        {
            _oldData = Write(_newData) ?? _oldData;
            return _lId;
        }

        public override void Undo() => Write(_oldData);

        /// <summary>Gives the entry a copy of the data and the row the entry's data; returns the data it had.</summary>
        private IHierarchicalPropertiesDataEntry Write(IHierarchicalPropertiesDataEntry data)
        {
            IHierarchicalPropertiesNodeBase entry = _editor.GetConfiguration(true)?.GetEntry(_lId);
            if (entry == null || data == null)
                return null;
            var before = (IHierarchicalPropertiesDataEntry)entry.DataEntry.Clone();
            entry.DataEntry = (IHierarchicalPropertiesDataEntry)data.Clone();
            _editor.RefreshNode(entry);
            return before;
        }
    }
}
