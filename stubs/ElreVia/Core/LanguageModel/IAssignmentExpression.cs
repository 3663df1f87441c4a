// Stand-in for the host platform: an assignment in a compiled expression (an input of a call, too).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IAssignmentExpression : IExpression
    {
        IExpression LValue { get; }

        IExpression RValue { get; }
    }
}
