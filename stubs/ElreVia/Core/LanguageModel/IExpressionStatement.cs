// Stand-in for the host platform: an expression (an assignment, a call) as a statement.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExpressionStatement : IStatement
    {
        IExpression Expr { get; }
    }
}
