// Stand-in for the maker's native-call library: the Win32 rectangle of user32.
using System.Runtime.InteropServices;

namespace FenveZa.MachineControlStudio.Native
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
