// Stand-in for the host platform: a call in a compiled expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICallExpression : IExpression
    {
        /// <summary>Null for a call without condition.</summary>
        IExpression Condition { get; }

        IAssignmentExpression[] InputAssigns { get; }

        IExpression[] OutputAssigns { get; }
    }
}
