// Stand-in for the host platform: an object whose texts find, replace and refactoring search.
namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectWithSearchableText
    {
        SearchableTextBlock[] GetSearchableTextBlocks();

        /// <summary>Replaces text at the position (editor position and offset, see PositionHelper).</summary>
        void Replace(long nPosition, int nLength, string stReplacement);
    }
}
