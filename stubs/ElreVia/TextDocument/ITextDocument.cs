// Stand-in for the host platform: the text of a textual object (a declaration, an implementation),
// in lines, each line with an id.
namespace _3S.ElreVia.TextDocument
{
    public interface ITextDocument
    {
        string Text { get; set; }

        /// <summary>The index of the line with the id (-1: none).</summary>
        int FindLineById(long nLineId);

        int LineCount { get; }

        string GetLineText(int nLine);

        int GetLineStartOffset(int nLine);

        /// <summary>The offset just after the line's last character.</summary>
        int GetLineEndOffset(int nLine);

        string GetText(int nOffset, int nLength);

        void Insert(int nOffset, string stText);

        void Remove(int nOffset, int nLength);
    }
}
