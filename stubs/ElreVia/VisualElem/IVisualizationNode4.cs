// Stand-in for the host platform: a visualization node that can be rebuilt from the visualization's current interface.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualizationNode4 : IVisualizationNode2
    {
        /// <summary>A copy of the node whose children are those of the referenced visualization as it is now.</summary>
        IVisualizationNode2 GetDuplicateWithRecentChildren(int nProjectHandle, Guid gdParent);

        /// <summary>The node takes the children of the new node, in the element.</summary>
        void UpdateChildren(IVisualizationNode2 newNode, IVisualElem elem);
    }
}
