// Stand-in for the host platform: the interface editor's event: an entry was added.
using System;

namespace _3S.ElreVia.VisualObject
{
    public class HierarchicalPropertiesNodeAddedEventArgs : EventArgs
    {
        public HierarchicalPropertiesNodeAddedEventArgs(HierarchicalPropertiesNodeReference node)
        {
            Node = node;
        }

        public HierarchicalPropertiesNodeReference Node { get; }
    }
}
