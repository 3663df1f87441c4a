// Stand-in for the host platform: the Windows drawing calls the program makes (Windows only).
using System;
using System.Runtime.InteropServices;

namespace _3S.ElreVia.PInvoke
{
    public static class Gdi32
    {
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateDC(string driver, string device, string output, IntPtr initData);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop);
    }
}
