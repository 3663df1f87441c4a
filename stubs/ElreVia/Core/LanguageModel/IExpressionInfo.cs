// Stand-in for the host platform: an expression evaluated in a scope of the precompile context, and its type.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExpressionInfo
    {
        /// <summary>The type of the expression; null where the scope does not know it.</summary>
        IType Type { get; }
    }
}
