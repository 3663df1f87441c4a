// Stand-in for the host platform: what a memory area of an application holds.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum AreaFlags
    {
        DATA = 1,
        CODE = 2,
    }
}
