// Stand-in for the host platform: a direct address (%MB4) in a compiled expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IAddressExpression : IExpression
    {
    }
}
