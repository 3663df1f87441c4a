// Stand-in for the host platform: a frame interface's entry: a category: a node with children.
namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalRootNode : IHierarchicalPropertiesNodeBase
    {
    }
}
