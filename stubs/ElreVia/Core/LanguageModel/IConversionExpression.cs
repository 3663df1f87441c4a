// Stand-in for the host platform: a type conversion in a compiled expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IConversionExpression : IExpression
    {
        TypeClass From { get; }

        TypeClass To { get; }
    }
}
