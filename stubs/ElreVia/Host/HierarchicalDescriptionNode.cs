// Stand-in for the host platform: a frame interface's entry: the description.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{AD4F6B88-3E5A-4F92-817B-5A4C9E6D8F3A}")]
    public class HierarchicalDescriptionNode : HierarchicalPropertiesNode, IHierarchicalDescriptionNode
    {
    }
}
