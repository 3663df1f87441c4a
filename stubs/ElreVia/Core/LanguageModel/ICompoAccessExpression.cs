// Stand-in for the host platform: the access to a component of a structure or instance (a.b).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompoAccessExpression : IExpression
    {
        IExpression Left { get; }

        /// <summary>The component accessed (the part after the last dot).</summary>
        IExpression Right { get; }
    }
}
