// Stand-in for the host platform: the language-model utilities; their precompile helpers read the
// libraries of the projects as they are now.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{8C3E5A71-0D2B-4F6C-9A84-1E7B3C5D9F26}")]
    [SystemInterface("_3S.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
    public class LanguageModelUtilities : ILanguageModelUtilities2
    {
        public IPreCompileUtilities PreCompileUtils { get; } = new PreCompileUtilities();

        public ICompileUtilities CompileUtils { get; } = new CompileUtilities();
    }
}
