// Stand-in for the host platform: one version of the CompilerVersionManager interface.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompilerVersionManager7 : ICompilerVersionManager6
    {
        Version CompilerVersionToUse(int nProjectHandle);

        void ClearLanguageModel();
    }
}
