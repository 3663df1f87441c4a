namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// A row of the kind is asked for after the row with the id (-1: at the end of the top level).
    /// </summary>
    internal class NodeAddedEventArgs : EventArgs
    {
        internal NodeAddedEventArgs(NodeType nodeType, long lSelectedNodeId)
        {
            NodeType = nodeType;
            SelectedNodeId = lSelectedNodeId;
        }

        internal NodeType NodeType { get; }

        internal long SelectedNodeId { get; }
    }
}
