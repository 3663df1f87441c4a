// Stand-in for the host platform: an access through a pointer or reference.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IDeRefAccessExpression : IExpression
    {
        /// <summary>The pointer or reference.</summary>
        IExpression Base { get; }
    }
}
