// Stand-in for the host platform: a web visualization XML generator that normalizes a complex variable's expression.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IWebVisualizationXmlGenerator2 : IWebVisualizationXmlGenerator
    {
        string AddNormalizedComplexVariable(string stExpression);

        /// <summary>The type the expression evaluates to; null where it has none.</summary>
        _3S.ElreVia.Core.LanguageModel.ICompiledType DetermineResultType(string stExpression);
    }
}
