// Stand-in for the host platform: a node of an HTML5 control's hierarchical properties, or of a frame
// interface (a copy of it is its Clone, with copies of its children).
using System.Collections.Generic;

namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalPropertiesNodeBase
    {
        IHierarchicalPropertiesDataEntry DataEntry { get; set; }

        IEnumerable<IHierarchicalPropertiesNodeBase> Children { get; }

        /// <summary>Unique in its tree; -1 before it is added to one.</summary>
        long Id { get; }
    }
}
