// Stand-in for the maker's native-call library: calls into user32.
using System;
using System.Runtime.InteropServices;

namespace FenveZa.MachineControlStudio.Native
{
    public static class User32
    {
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
