// Stand-in for the host platform: a jump to a label; with a condition, a jump when it holds.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IJumpStatement : IStatement
    {
        /// <summary>Null for an unconditional jump.</summary>
        IExpression Condition { get; }

        string Label { get; }
    }
}
