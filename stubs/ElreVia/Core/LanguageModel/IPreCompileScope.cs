// Stand-in for the host platform: the declarations visible in a scope of a pre-compiled application.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPreCompileScope
    {
        IIdentifierInfo[] GetAllDeclarations();

        /// <summary>The signature of the global name (upper case) in the scope; null for none.</summary>
        ISignature FindSignatureGlobal(string stName);
    }
}
