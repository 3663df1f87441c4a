// Stand-in for the host platform: one version of the CompileContext interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompileContext13 : ICompileContext7
    {
        ISignature[] AllSignatures { get; }

        ISignature GetSignatureById(int nSignatureId);

        ICompiledPOU[] GetAllCompiledPOUsEx();

        /// <summary>The scope of the application's global names.</summary>
        IScope CreateGlobalIScope();

        IDataManager GetDataManager();

        /// <summary>The allocation in one data area.</summary>
        IMemoryManager GetMemoryManager(ushort nArea);
    }
}
