// Stand-in for the host platform: one version of the CompileContext interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompileContext6 : ICompileContext
    {
        ISignature GetSignatureById(int nSignatureId);
    }
}
