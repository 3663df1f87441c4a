// Stand-in for the host platform: a type node that names its description by a text list entry.
namespace _3S.ElreVia.VisualElem
{
    public interface INodeWithDescription
    {
        /// <summary>The text list entry ("List.ID") of the node's description.</summary>
        string DescriptionTextId { get; }
    }
}
