// Stand-in for the host platform: a scope that finds a signature by an expression naming it.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope2 : IPreCompileScope
    {
        ISignature FindSignatureGlobal(IExpression expr);

        /// <summary>The scope inside the signature (its own declarations first, then this scope).</summary>
        IPreCompileScope NewLocalScope(ISignature signature);
}
}
