// Stand-in for the host platform: a literal in a compiled expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILiteralExpression : IExpression
    {
        ILiteralValue LiteralValue { get; }
    }
}
