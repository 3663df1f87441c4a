// Stand-in for the host platform: how a variable is accessed.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum AccessModeFlags
    {
        Read = 1,
        Write = 2,
        Set = 4,
        Reset = 8,
        /// <summary>The variable's address, not its value.</summary>
        Address = 16,
        /// <summary>The variable lies on the stack (an in-out parameter of a function).</summary>
        AStack = 32,
    }
}
