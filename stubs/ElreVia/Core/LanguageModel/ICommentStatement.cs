// Stand-in for the host platform: a comment in a parse tree.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICommentStatement : IStatement
    {
        string Text { get; }
    }
}
