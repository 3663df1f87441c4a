// Stand-in for the maker's native-call library: the window style bits of user32 that the parts use.
using System;

namespace FenveZa.MachineControlStudio.Native
{
    [Flags]
    public enum WS
    {
        MAXIMIZEBOX = 0x00010000,
        MINIMIZEBOX = 0x00020000
    }
}
