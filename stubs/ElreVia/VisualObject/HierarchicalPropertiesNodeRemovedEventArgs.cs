// Stand-in for the host platform: the interface editor's event: an entry is removed.
using System;

namespace _3S.ElreVia.VisualObject
{
    public class HierarchicalPropertiesNodeRemovedEventArgs : EventArgs
    {
        public HierarchicalPropertiesNodeRemovedEventArgs(HierarchicalPropertiesNodeReference node)
        {
            Node = node;
        }

        public HierarchicalPropertiesNodeReference Node { get; }
    }
}
