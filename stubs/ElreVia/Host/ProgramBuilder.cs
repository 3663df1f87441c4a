// Stand-in for the host platform: builds a program (see PouBuilder).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{552B6092-EBC9-477E-BE39-824C0D50DFF2}")]
    public class ProgramBuilder : PouBuilder, IProgramBuilder
    {
        protected override string Keyword => "PROGRAM";
    }
}
