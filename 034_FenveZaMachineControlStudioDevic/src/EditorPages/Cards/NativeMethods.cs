using System;
using System.Runtime.InteropServices;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages.Cards
{
    /// <summary>
    /// The Windows drawing calls the cards make for their rounded edges.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("gdi32.dll")]
        internal static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(IntPtr hObject);
    }
}
