// Stand-in for the host platform: find and replace in an object's texts, also within a range.
namespace _3S.ElreVia.Core.Objects
{
    public interface IFindReplace2
    {
        SearchableTextBlock[] GetSearchableTextBlocks();

        SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength);

        void Replace(long nPosition, int nLength, string stReplacement);
    }
}
