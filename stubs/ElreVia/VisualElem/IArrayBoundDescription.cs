// Stand-in for the host platform: one bound of an array type, by the identifier that names it and its value.
namespace _3S.ElreVia.VisualElem
{
    public interface IArrayBoundDescription
    {
        string BoundIdentifier { get; }

        long BoundValue { get; }
    }
}
