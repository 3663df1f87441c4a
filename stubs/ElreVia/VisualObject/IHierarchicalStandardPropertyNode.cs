// Stand-in for the host platform: a frame interface's entry: a standard property of the frame element in the interface.
namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalStandardPropertyNode : IHierarchicalPropertiesNodeBase
    {
    }
}
