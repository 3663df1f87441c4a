// Stand-in for the host platform: a type node that knows the library its type is declared in.
namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNode3 : ITypeNode
    {
        /// <summary>The id of the library the node's type comes from.</summary>
        string LibraryId { get; }

        /// <summary>The text list entry ("List.ID") that names the node where it is shown.</summary>
        string DisplayTextId { get; }
    }
}
