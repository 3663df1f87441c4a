// Stand-in for the host platform: the Windows console calls the program makes. The program runs
// in the console it was started from: there is no other console to attach to or to make, and the
// standard handles stay as they are (the handles given back are the invalid handle).
using System;
using Microsoft.Win32.SafeHandles;

namespace _3S.ElreVia.PInvoke
{
    public static class Kernel32
    {
        public static SafeFileHandle GetStdHandle(StdHandleType type) => new SafeFileHandle(IntPtr.Zero, false);

        public static bool SetStdHandle(StdHandleType type, SafeFileHandle handle) => !handle.IsInvalid;

        /// <summary>True: the program's own console is the parent's.</summary>
        public static bool AttachConsole(int processId) => true;

        public static bool AllocConsole() => false;
    }
}
