namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// Adds an entry (a new one of the kind, or a copy of the one given) as the last child of the entry
    /// with the id; as AddEntryUndoAction otherwise.
    /// </summary>
    internal class AddEntryBelowUndoAction : AddEntryUndoAction
    {
        internal AddEntryBelowUndoAction(HierarchicalPropertiesEditor editor, NodeType nodeType, long lParentId)
            : base(editor, nodeType, lParentId)
        {
        }

        internal AddEntryBelowUndoAction(HierarchicalPropertiesEditor editor, IHierarchicalPropertiesNodeBase entry, long lParentId)
            : base(editor, entry, lParentId)
        {
        }

        protected override long Add(IHierarchicalProperties config, IHierarchicalPropertiesNodeBase entry) => config.AddEntryBelow(entry, _lTargetId);

        protected override void ShowInView(IHierarchicalPropertiesNodeBase entry) => _editor.AddNodeBelowToView(entry, _lTargetId);
    }
}
