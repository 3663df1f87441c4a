// Stand-in for the host platform: the helpers of the precompile step.
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    public class PreCompileUtilities : IPreCompileUtilities4
    {
        public IGetLibInformation2 CreateBufferLibInfo() => new LibraryInformation();
    }
}
