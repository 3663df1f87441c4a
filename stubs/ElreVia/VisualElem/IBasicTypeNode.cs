// Stand-in for the host platform: a type node of an elementary type.
namespace _3S.ElreVia.VisualElem
{
    public interface IBasicTypeNode : ITypeNode
    {
        object Value { get; set; }
    }
}
