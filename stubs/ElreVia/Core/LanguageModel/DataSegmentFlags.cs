// Stand-in for the host platform: the kinds of a memory area (flags).
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum DataSegmentFlags : ushort
    {
        None = 0,
        Data = 1 << 0,
        Memory = 1 << 4,
        Retain = 1 << 5,
        Code = 1 << 6,
        /// <summary>Data that atomic operations reach (the generator must not move it).</summary>
        MATOM = 1 << 7,
    }
}
