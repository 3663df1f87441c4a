// Stand-in for the host platform: the Windows message-loop call the program makes (Windows only).
using System.Runtime.InteropServices;

namespace _3S.ElreVia.PInvoke
{
    public static class User32
    {
        [DllImport("user32.dll")]
        public static extern bool WaitMessage();
    }
}
