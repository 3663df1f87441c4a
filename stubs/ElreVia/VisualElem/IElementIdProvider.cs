// Stand-in for the host platform: gives the nodes of an element's type-node tree their ids.
namespace _3S.ElreVia.VisualElem
{
    public interface IElementIdProvider
    {
        /// <summary>The id of the node at the path (names joined by dots).</summary>
        long GetId(string stCompletePath);
    }
}
