// Stand-in for the host platform: a label in a statement list.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILabelStatement : IStatement
    {
        string Text { get; }
    }
}
