// Stand-in for the host platform: a type node of an array.
namespace _3S.ElreVia.VisualElem
{
    public interface IArrayTypeNode : ITypeNode
    {
    }
}
