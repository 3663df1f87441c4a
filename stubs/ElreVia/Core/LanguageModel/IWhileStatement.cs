// Stand-in for the host platform: a WHILE loop.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IWhileStatement : IStatement
    {
        IExpression Condition { get; }

        IStatement Controlled { get; }
    }
}
