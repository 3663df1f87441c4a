// Stand-in for the host platform: which parts of an identifier info are set.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum UniversalIdentifierInfoFlags
    {
        Variable = 1,
        Signature = 2,
    }
}
