// Stand-in for the host platform: what the code adapter can tell of an expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum ExpressionProperties
    {
        /// <summary>The expression is an intermediate result of a calculation (a bool).</summary>
        IntermediateResult,
    }
}
