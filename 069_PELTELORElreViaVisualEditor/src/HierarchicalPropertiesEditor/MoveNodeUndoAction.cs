namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.UndoManager;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// Moves an entry one place up or down among its siblings (below the category with the parent id, or
    /// at the top level: -1); Undo moves it back.
    /// </summary>
    internal class MoveNodeUndoAction : AbstractUndoAction
    {
        private readonly HierarchicalPropertiesEditor _editor;
        private readonly long _lId;
        private readonly long _lParentId;
        private readonly int _iIndex;
        private readonly bool _bMoveUp;

        internal MoveNodeUndoAction(HierarchicalPropertiesEditor editor, long lId, long lParentId, int iIndex, bool bMoveUp)
        {
            _editor = editor;
            _lId = lId;
            _lParentId = lParentId;
            _iIndex = iIndex;
            _bMoveUp = bMoveUp;
        }

        public override object Redo()
        {
            MoveTo(_bMoveUp ? _iIndex - 1 : _iIndex + 1);
            return _lId;
        }

        public override void Undo() => MoveTo(_iIndex);

        private void MoveTo(int iIndex)
        {
            IHierarchicalProperties config = _editor.GetConfiguration(true);
            if (config == null)
                return;
            config.MoveEntry(_lId, iIndex);
            _editor.RemoveNodeFromView(_lId);
            _editor.AddNodeBelowToView(config.GetEntry(_lId), _lParentId, iIndex);
        }
    }
}
