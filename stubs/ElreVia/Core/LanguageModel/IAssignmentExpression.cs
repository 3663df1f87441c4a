// Stand-in for the host platform: an assignment.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IAssignmentExpression : IExpression
    {
        IExpression LValue { get; }

        IExpression RValue { get; }
    }
}
