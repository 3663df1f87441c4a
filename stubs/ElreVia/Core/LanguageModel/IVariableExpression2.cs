// Stand-in for the host platform: one version of an expression that names a variable.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IVariableExpression2 : IExpression
    {
        IVariable GetVariable(IScope scope);
    }
}
