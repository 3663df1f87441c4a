// Stand-in for the host platform: the values of one case of a CASE.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICaseLabelStatement : IStatement
    {
        /// <summary>The values of the case (literals, ranges or other expressions).</summary>
        IExpression[] cases { get; }
    }
}
