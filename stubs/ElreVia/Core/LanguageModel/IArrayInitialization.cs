// Stand-in for the host platform: the initial value of an array in a declaration.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IArrayInitialization : IExpression
    {
        IExpression[] Values { get; }
    }
}
