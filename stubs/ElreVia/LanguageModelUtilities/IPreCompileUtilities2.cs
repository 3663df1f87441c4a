// Stand-in for the host platform: one version of the PreCompileUtilities interface: the evaluation context of a
// signature of a library.
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities2 : IPreCompileUtilities
    {
        IEvaluationContext CreateContext2(int nLibraryHandle, int nProjectHandle, Guid gdSignature);
    }
}
