// Stand-in for the host platform: a variable in a compiled expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IVariableExpression : IExpression
    {
        string Name { get; }
    }
}
