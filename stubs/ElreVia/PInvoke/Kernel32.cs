// Stand-in for the host platform: the Windows console calls the program makes (Windows only).
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace _3S.ElreVia.PInvoke
{
    public static class Kernel32
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern SafeFileHandle GetStdHandle(StdHandleType type);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetStdHandle(StdHandleType type, SafeFileHandle handle);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool AttachConsole(int processId);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool AllocConsole();
    }
}
