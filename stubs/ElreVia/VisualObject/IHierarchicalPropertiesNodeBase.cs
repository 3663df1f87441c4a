// Stand-in for the host platform: a node of an HTML5 control's hierarchical properties.
using System.Collections.Generic;

namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalPropertiesNodeBase
    {
        IHierarchicalPropertiesDataEntry DataEntry { get; }

        IEnumerable<IHierarchicalPropertiesNodeBase> Children { get; }
    }
}
