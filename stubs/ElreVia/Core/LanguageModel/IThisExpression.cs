// Stand-in for the host platform: THIS in a compiled expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IThisExpression : IExpression
    {
    }
}
