/*
 * Removes interface entries from the configuration and the view as one undoable step. The
 * constructor records each row's depth while the view still holds every row. Redo records what it
 * really removed, and Undo restores those entries shallowest first, then by lower index.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System.Collections.Generic;
    using System.Linq;
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.UndoManager;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// Removes the entries (with their children); Undo puts each back in its place (the places they had
    /// before any of them was removed: a parent before its children, the lower places first). An entry
    /// that went with its parent is put back with it.
    /// </summary>
    internal class RemoveEntryUndoAction : AbstractUndoAction
    {
        private readonly HierarchicalPropertiesEditor _editor;
        private readonly HierarchicalPropertyAndLocation[] _items;
        /// <summary>
        /// Only the entries the last Redo removed, each with its location, are put back by Undo.
        /// </summary>
        private readonly List<KeyValuePair<HierarchicalPropertyAndLocation, IHierarchicalPropertiesNodeBase>> _removed = new List<KeyValuePair<HierarchicalPropertyAndLocation, IHierarchicalPropertiesNodeBase>>();
        /// <summary>
        /// Depth by id, taken at construction because the rows leave the view on removal.
        /// </summary>
        private readonly Dictionary<long, int> _depths = new Dictionary<long, int>();

        internal RemoveEntryUndoAction(HierarchicalPropertiesEditor editor, HierarchicalPropertyAndLocation[] items)
        {
            _editor = editor;
            _items = items;
            // How deep each row is, while the rows are all there.
            foreach (HierarchicalPropertyAndLocation item in _items)
            {
                int nDepth = 0;
                // One step per parent up to the top, e.g. a row with two ancestors gets 2.
                for (ITreeTableNode parent = item.Node.Parent; parent != null; parent = parent.Parent)
                    nDepth++;
                _depths[item.Id] = nDepth;
            }
        }

        public override object Redo()
        {
            IHierarchicalProperties config = _editor.GetConfiguration(true);
            // Cleared first, so a repeated Redo records only what this pass removes.
            _removed.Clear();
            if (config == null)
                return null;
            foreach (HierarchicalPropertyAndLocation item in _items)
            {
                IHierarchicalPropertiesNodeBase entry = config.GetEntry(item.Id);
                // An entry no longer found, for instance one that went with a parent removed
                // earlier in this loop, is skipped and not recorded.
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
            // A parent is restored before its children so their parent id exists again; among one
            // depth, indices 0 and 2 come back as 0 then 2, so each index is counted among
            // siblings already back.
            foreach (KeyValuePair<HierarchicalPropertyAndLocation, IHierarchicalPropertiesNodeBase> removed in _removed.OrderBy(r => _depths[r.Key.Id]).ThenBy(r => r.Key.Index).ToList())
            {
                HierarchicalPropertyAndLocation item = removed.Key;
                // The entry is added last under its parent, given its old id back, then moved to
                // its old index.
                long lNewId = config.AddEntryBelow(removed.Value, item.ParentID);
                IHierarchicalPropertiesNodeBase entry = config.GetEntry(lNewId);
                config.RestoreId(entry, item.Id);
                config.MoveEntry(item.Id, item.Index);
                _editor.AddNodeBelowToView(entry, item.ParentID, item.Index);
            }
        }
    }
}
