// Stand-in for the host platform: one version of the language-model builder.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder6 : ILanguageModelBuilder3
    {
        /// <summary>The variable as a pragma condition names it ("variable: x").</summary>
        IExpression CreateVariableReference(IExprementPosition position, IExpression variable);
    }
}
