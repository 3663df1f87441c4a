namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// A row of the kind is asked for as the last child of the row with the id.
    /// </summary>
    internal class NodeAddedBelowEventArgs : EventArgs
    {
        internal NodeAddedBelowEventArgs(NodeType nodeType, long lNewParentId)
        {
            NodeType = nodeType;
            NewParentId = lNewParentId;
        }

        internal NodeType NodeType { get; }

        internal long NewParentId { get; }
    }
}
