// Stand-in for the host platform: makes the type-node tree of an HTML5 control's hierarchical properties.
namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNodeTreeGenerator3 : ITypeNodeTreeGenerator2
    {
        ITypeNodeTree GenerateFromHierarchicalProperties(object hierarchicalProperties, string stTypeName, ITypeNodeTree tntStandardNodes, IElementIdProvider elementIdProvider);
    }
}
