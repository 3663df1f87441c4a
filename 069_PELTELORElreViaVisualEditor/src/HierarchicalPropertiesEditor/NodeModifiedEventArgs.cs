namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// A row's value was edited: the row, its data before the edit and the view's change.
    /// </summary>
    internal class NodeModifiedEventArgs : EventArgs
    {
        internal NodeModifiedEventArgs(HierarchicalEditorNodeBase node, IHierarchicalPropertiesDataEntry oldDataEntry, TreeTableModelEventArgs treeTableModelEventArgs)
        {
            Node = node;
            OldDataEntry = oldDataEntry;
            TreeTableModelEventArgs = treeTableModelEventArgs;
        }

        internal HierarchicalEditorNodeBase Node { get; }

        internal IHierarchicalPropertiesDataEntry OldDataEntry { get; }

        internal TreeTableModelEventArgs TreeTableModelEventArgs { get; }
    }
}
