// Stand-in for the host platform: one version of the code adapter interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter6 : ICodeAdapter5
    {
        /// <summary>What the compiler knows of the expression; null when nothing.</summary>
        object GetExpressionProperty(ExpressionProperties property, IExpression expr);
    }
}
