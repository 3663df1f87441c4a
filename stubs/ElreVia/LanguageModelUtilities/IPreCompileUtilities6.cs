// Stand-in for the host platform: one version of the PreCompileUtilities interface: makes every application's precompile context present.
using _3S.ElreVia.Core;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities6 : IPreCompileUtilities4
    {
        void EnforcePresenceOfAllPreCompileContexts(IProgressCallback callback);
    }
}
