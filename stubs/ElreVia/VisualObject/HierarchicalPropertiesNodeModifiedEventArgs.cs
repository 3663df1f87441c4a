// Stand-in for the host platform: the interface editor's event: an entry was changed (as it was, as it is).
using System;

namespace _3S.ElreVia.VisualObject
{
    public class HierarchicalPropertiesNodeModifiedEventArgs : EventArgs
    {
        public HierarchicalPropertiesNodeModifiedEventArgs(HierarchicalPropertiesNodeReference oldNode, HierarchicalPropertiesNodeReference newNode)
        {
            OldNode = oldNode;
            NewNode = newNode;
        }

        public HierarchicalPropertiesNodeReference OldNode { get; }

        public HierarchicalPropertiesNodeReference NewNode { get; }
    }
}
