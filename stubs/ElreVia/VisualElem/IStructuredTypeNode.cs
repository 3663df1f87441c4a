// Stand-in for the host platform: a type node of a structure or function block.
namespace _3S.ElreVia.VisualElem
{
    public interface IStructuredTypeNode : ITypeNode
    {
    }
}
