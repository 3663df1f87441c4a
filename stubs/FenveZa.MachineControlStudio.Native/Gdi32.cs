// Stand-in for the maker's native-call library: calls into gdi32.
using System;
using System.Runtime.InteropServices;

namespace FenveZa.MachineControlStudio.Native
{
    public static class Gdi32
    {
        [DllImport("gdi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
