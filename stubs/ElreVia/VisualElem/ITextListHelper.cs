// Stand-in for the host platform: reads the text of a text list entry.
namespace _3S.ElreVia.VisualElem
{
    public interface ITextListHelper
    {
        /// <summary>The text of the entry ("List.ID") in the project's text lists; stError says why there is none.</summary>
        string LoadTextFromTextList(int nProjectHandle, string stTextListEntry, out string stError);
    }
}
