namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;

    /// <summary>
    /// A row is about to be removed (its entry is still in the configuration).
    /// </summary>
    internal class NodeRemovedEventArgs : EventArgs
    {
        internal NodeRemovedEventArgs(HierarchicalEditorNodeBase node)
        {
            Node = node;
        }

        internal HierarchicalEditorNodeBase Node { get; }
    }
}
