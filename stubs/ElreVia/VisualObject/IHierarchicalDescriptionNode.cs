// Stand-in for the host platform: a frame interface's entry: the interface's description (one at most).
namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalDescriptionNode : IHierarchicalPropertiesNodeBase
    {
    }
}
