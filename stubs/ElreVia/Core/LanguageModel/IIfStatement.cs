// Stand-in for the host platform: an IF statement (its ELSIF and ELSE parts hang below IfElse).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IIfStatement : IStatement
    {
        IExpression Condition { get; }

        IStatement IfThen { get; }

        IStatement IfElse { get; }
    }
}
