// Stand-in for the host platform: a frame interface's entry: a property.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{8B2D4F66-1C3E-4D70-AF59-3E2A7C4B6D18}")]
    public class HierarchicalPropertyNode : HierarchicalPropertiesNode, IHierarchicalPropertyNode
    {
    }
}
