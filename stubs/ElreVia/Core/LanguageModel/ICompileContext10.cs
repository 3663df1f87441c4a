// Stand-in for the host platform: one version of the CompileContext interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompileContext10 : ICompileContext7
    {
        ICompiledPOU4[] GetAllCompiledPOUsEx();

        ICompiledPOU GetCompiledPOUById(int nSignatureId);

        /// <summary>Every signature of the context, those below others too.</summary>
        ISignature[] GetAllSignaturesFlatEx();
    }
}
