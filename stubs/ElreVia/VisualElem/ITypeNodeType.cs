// Stand-in for the host platform: the IEC type of a node of a type-node tree.
namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNodeType
    {
        string Name { get; }
    }
}
