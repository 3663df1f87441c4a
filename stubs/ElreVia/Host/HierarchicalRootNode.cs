// Stand-in for the host platform: a frame interface's entry: a category.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{7A1C3E55-0B2D-4C6F-9E48-2D1F6B3A5C07}")]
    public class HierarchicalRootNode : HierarchicalPropertiesNode, IHierarchicalRootNode
    {
    }
}
