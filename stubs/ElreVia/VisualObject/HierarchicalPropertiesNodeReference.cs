// Stand-in for the host platform: an interface entry as the editor's events report it (a copy).
namespace _3S.ElreVia.VisualObject
{
    public class HierarchicalPropertiesNodeReference
    {
        public HierarchicalPropertiesNodeReference(IHierarchicalPropertiesNodeBase node)
        {
            Node = node;
        }

        public IHierarchicalPropertiesNodeBase Node { get; }
    }
}
