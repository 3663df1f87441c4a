// Stand-in for the host platform: a frame interface's entry: a property of the interface.
namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalPropertyNode : IHierarchicalPropertiesNodeBase
    {
    }
}
