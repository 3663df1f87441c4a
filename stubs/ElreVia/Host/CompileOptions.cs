// Stand-in for the host platform: the compiler's options, kept as set (identifiers are plain unless set otherwise).
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class CompileOptions : ICompileOptions
    {
        public bool UnicodeIdentifiers { get; set; }
    }
}
