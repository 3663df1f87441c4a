// Stand-in for the host platform: a scope that finds a signature by an expression naming it.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope2 : IPreCompileScope
    {
        ISignature FindSignatureGlobal(IExpression expr);
    }
}
