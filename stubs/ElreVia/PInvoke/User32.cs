// Stand-in for the host platform: the Windows message-loop and focus calls the program makes. Where Windows'
// call is missing (Mono, whose queue can only be waited on by handling it), the thread handles the
// messages that came meanwhile (work posted to it among them) and waits a moment.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace _3S.ElreVia.PInvoke
{
    public static class User32
    {
        [DllImport("user32.dll", EntryPoint = "WaitMessage")]
        private static extern bool WaitMessageOnWindows();

        public static bool WaitMessage()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return WaitMessageOnWindows();
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(10);
            return true;
        }

        [DllImport("user32.dll", EntryPoint = "GetFocus")]
        private static extern IntPtr GetFocusOnWindows();

        /// <summary>The window that has the keyboard focus (elsewhere than Windows: the focused control of the open forms);
        /// IntPtr.Zero: none.</summary>
        public static IntPtr GetFocus()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return GetFocusOnWindows();
            foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
            {
                System.Windows.Forms.Control control = form;
                while (control is System.Windows.Forms.ContainerControl container && container.ActiveControl != null)
                    control = container.ActiveControl;
                if (control.Focused)
                    return control.Handle;
            }
            return IntPtr.Zero;
        }
    }
}
