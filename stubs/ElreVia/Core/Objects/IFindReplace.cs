// Stand-in for the host platform: an object whose text "Find and Replace" searches and changes.
namespace _3S.ElreVia.Core.Objects
{
    public interface IFindReplace
    {
        SearchableTextBlock[] GetSearchableTextBlocks();

        void Replace(long nPosition, int nLength, string stReplacement);
    }
}
