// Stand-in for the host platform: evaluates a constant expression of an application (e.g. an enumeration's member).
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IConstantEvaluator
    {
        /// <summary>The value of the expression; throws where it is no constant.</summary>
        ILiteralValue Evaluate(string stExpression);
    }
}
