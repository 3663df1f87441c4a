// Stand-in for the host platform: one version of the Expression interface: the variable it names.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExpression3 : IExpression
    {
        IVariable GetVariable(IScope scope);
    }
}
