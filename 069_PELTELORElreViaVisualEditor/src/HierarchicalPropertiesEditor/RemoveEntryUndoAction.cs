namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System.Collections.Generic;
    using _3S.ElreVia.UndoManager;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// Removes the entries (with their children); Undo puts each back in its place, last removed first.
    /// An entry that went with its parent is put back with it.
    /// </summary>
    internal class RemoveEntryUndoAction : AbstractUndoAction
    {
        private readonly HierarchicalPropertiesEditor _editor;
        private readonly HierarchicalPropertyAndLocation[] _items;
        private readonly List<KeyValuePair<HierarchicalPropertyAndLocation, IHierarchicalPropertiesNodeBase>> _removed = new List<KeyValuePair<HierarchicalPropertyAndLocation, IHierarchicalPropertiesNodeBase>>();

        internal RemoveEntryUndoAction(HierarchicalPropertiesEditor editor, HierarchicalPropertyAndLocation[] items)
        {
            _editor = editor;
            _items = items;
        }

        public override object Redo()
        {
            IHierarchicalProperties config = _editor.GetConfiguration(true);
            _removed.Clear();
            if (config == null)
                return null;
            foreach (HierarchicalPropertyAndLocation item in _items)
            {
                IHierarchicalPropertiesNodeBase entry = config.GetEntry(item.Id);
                if (entry != null && config.RemoveEntry(item.Id))
                {
                    _removed.Add(new KeyValuePair<HierarchicalPropertyAndLocation, IHierarchicalPropertiesNodeBase>(item, entry));
                    _editor.RemoveNodeFromView(item.Id);
                }
            }
            return _removed.Count;
        }

        public override void Undo()
        {
            IHierarchicalProperties config = _editor.GetConfiguration(true);
            if (config == null)
                return;
            for (int i = _removed.Count - 1; i >= 0; i--)
            {
                HierarchicalPropertyAndLocation item = _removed[i].Key;
                long lNewId = config.AddEntryBelow(_removed[i].Value, item.ParentID);
                IHierarchicalPropertiesNodeBase entry = config.GetEntry(lNewId);
                config.RestoreId(entry, item.Id);
                config.MoveEntry(item.Id, item.Index);
                _editor.AddNodeBelowToView(entry, item.ParentID, item.Index);
            }
        }
    }
}
