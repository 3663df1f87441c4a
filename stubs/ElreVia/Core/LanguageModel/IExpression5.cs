// Stand-in for the host platform: one version of the Expression interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExpression5 : IExpression3
    {
    }
}
