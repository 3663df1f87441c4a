// Stand-in for the host platform: a type node of a pointer or reference.
namespace _3S.ElreVia.VisualElem
{
    public interface IPointerTypeNode : ITypeNode
    {
    }
}
