// Stand-in for the host platform: a statement of a parse tree.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IStatement : IExprement
    {
        new IExprementPosition Position { get; }
    }
}
