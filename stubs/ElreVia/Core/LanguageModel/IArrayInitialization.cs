// Stand-in for the host platform: the initial value of an array ("[1, 2, 3]").
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IArrayInitialization : IExpression
    {
    }
}
