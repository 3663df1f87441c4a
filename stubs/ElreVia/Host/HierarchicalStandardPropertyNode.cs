// Stand-in for the host platform: a frame interface's entry: a standard property of the frame element.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{9C3E5A77-2D4F-4E81-B06A-4F3B8D5C7E29}")]
    public class HierarchicalStandardPropertyNode : HierarchicalPropertiesNode, IHierarchicalStandardPropertyNode
    {
    }
}
