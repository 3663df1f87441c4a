namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System.Collections.Generic;
    using System.Linq;
    using _3S.ElreVia.UndoManager;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// Adds an entry after the entry with the id, on its level (-1: at the end of the top level): a new
    /// one of the kind, or a copy of the one given (pasted). Redo gives the new entry's id, or null when
    /// nothing was added (no standard frame property is left). Undo removes it again.
    /// </summary>
    internal class AddEntryUndoAction : AbstractUndoAction
    {
        protected readonly HierarchicalPropertiesEditor _editor;
        protected readonly long _lTargetId;
        private readonly NodeType _nodeType;
        protected IHierarchicalPropertiesNodeBase _entry;
        protected long _lId = -1;

        internal AddEntryUndoAction(HierarchicalPropertiesEditor editor, NodeType nodeType, long lSelectedNodeId)
        {
            _editor = editor;
            _nodeType = nodeType;
            _lTargetId = lSelectedNodeId;
        }

        internal AddEntryUndoAction(HierarchicalPropertiesEditor editor, IHierarchicalPropertiesNodeBase entry, long lInsertId)
        {
            _editor = editor;
            _entry = entry;
            _lTargetId = lInsertId;
        }

        /// <summary>The new standard property is the next default frame property not in the interface yet.</summary>
        internal bool IsDefaultFramePropertyNode { get; set; }

        public override object Redo()
        {
            IHierarchicalProperties config = _editor.GetConfiguration(true);
            if (config == null)
                return null;
            if (_entry == null)
            {
                _entry = CreateEntry(config);
                if (_entry == null)
                    return null;
            }
            long lNewId = Add(config, _entry);
            if (_lId != -1)
            {
                config.RestoreId(config.GetEntry(lNewId), _lId);
                lNewId = _lId;
            }
            _lId = lNewId;
            ShowInView(config.GetEntry(_lId));
            return _lId;
        }

        public override void Undo()
        {
            IHierarchicalProperties config = _editor.GetConfiguration(true);
            if (config != null && config.RemoveEntry(_lId))
                _editor.RemoveNodeFromView(_lId);
        }

        protected virtual long Add(IHierarchicalProperties config, IHierarchicalPropertiesNodeBase entry) => config.AddEntry(entry, _lTargetId);

        protected virtual void ShowInView(IHierarchicalPropertiesNodeBase entry) => _editor.AddNodeToView(entry, _lTargetId);

        /// <summary>A new entry of the kind: a property or category named after its kind and numbered (the
        /// first number no entry has), a standard property named as the next one the interface lacks.</summary>
        private IHierarchicalPropertiesNodeBase CreateEntry(IHierarchicalProperties config)
        {
            if (_nodeType == NodeType.StandardPropertyNode)
            {
                List<string> available = HierarchicalStandardPropertiesUtils.GetAvailableStandardFrameProperties(config.Entries, _editor.EditorMode);
                if (IsDefaultFramePropertyNode)
                    available = available.Intersect(_editor.DefaultFrameProperties).ToList();
                return available.Count == 0 ? null : config.CreateEntry(_nodeType, available[0]);
            }
            string stKind = _nodeType == NodeType.CategoryNode ? "Category" : _nodeType == NodeType.DescriptionNode ? "Description" : "Property";
            var names = new HashSet<string>(config.EntriesFlat.Select(e => e.DataEntry.Name));
            int n = 1;
            while (names.Contains(stKind + n))
                n++;
            return config.CreateEntry(_nodeType, stKind + n);
        }
    }
}
