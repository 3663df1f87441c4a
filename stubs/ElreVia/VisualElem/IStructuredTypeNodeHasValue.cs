// Stand-in for the host platform: a structured member whose value is kept as a whole (e.g. a constant with an
// optional expression).
namespace _3S.ElreVia.VisualElem
{
    public interface IStructuredTypeNodeHasValue : IStructuredTypeNode
    {
        object Value { get; }
    }
}
