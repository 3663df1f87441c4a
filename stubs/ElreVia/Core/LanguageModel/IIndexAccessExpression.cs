// Stand-in for the host platform: an index access in an expression ("a[1]").
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IIndexAccessExpression : IExpression
    {
    }
}
