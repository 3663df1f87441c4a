// Stand-in for the host platform: what a memory area holds.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum AreaFlags
    {
        /// <summary>The area holds the global data of the application.</summary>
        Data = 1,
    }
}
