// Stand-in for the host platform: one version of the CompileContext interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompileContext7 : ICompileContext6
    {
        bool IsUpToDate(out bool bOnlyCodeGenerationNeeded);
    }
}
