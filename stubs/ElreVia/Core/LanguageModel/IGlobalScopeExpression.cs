// Stand-in for the host platform: an expression in the global scope (a leading dot, e.g. ".gVar").
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IGlobalScopeExpression : IExpression
    {
    }
}
