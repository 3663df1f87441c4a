/*
 * Base for editor nodes backed by a data entry: each node keeps its own clone of the entry's data,
 * keyed by the entry's Id, and hands out further clones on demand so subclasses can snapshot state
 * before an edit.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    abstract class HierarchicalEditorDataEntryNode : HierarchicalEditorNodeBase
    {
        /// <summary>
        /// Id -1 marks the node as empty; DataEntry stays null.
        /// </summary>
        protected HierarchicalEditorDataEntryNode(HierachicalPropertiesEditorModel model)
            : base(model, -1) { }
        
        protected HierarchicalEditorDataEntryNode(HierachicalPropertiesEditorModel model, IHierarchicalPropertiesNodeBase entry) :
            base(model, entry.Id) {
            //Gets a clone of the entry's data, this way modifications don't affect the entry itself
            DataEntry = (IHierarchicalPropertiesDataEntry)entry.DataEntry.Clone();
        }

        public virtual IHierarchicalPropertiesDataEntry DataEntry { get; set; }

        internal IHierarchicalPropertiesDataEntry DataEntryClone {
            get {
                // Each read makes a fresh copy, so a snapshot is unaffected by later edits.
                return (IHierarchicalPropertiesDataEntry)DataEntry.Clone();
            }
        }
    }
}
