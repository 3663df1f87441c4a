// Stand-in for the host platform: a call in a compiled expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICallExpression : IExpression
    {
        IAssignmentExpression[] InputAssigns { get; }
    }
}
