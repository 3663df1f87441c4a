// Stand-in for the host platform: the text of a textual object (a declaration, an implementation).
namespace _3S.ElreVia.TextDocument
{
    public interface ITextDocument
    {
        string Text { get; set; }
    }
}
