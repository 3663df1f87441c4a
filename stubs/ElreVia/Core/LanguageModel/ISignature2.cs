// Stand-in for the host platform: a signature that may extend another (EXTENDS).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISignature2 : ISignature
    {
        /// <summary>The expression naming the signature it extends; null where it extends none.</summary>
        IExpression BaseExpression { get; }
    }
}
