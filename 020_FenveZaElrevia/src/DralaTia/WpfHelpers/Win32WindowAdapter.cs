using System;
using System.Windows;
using System.Windows.Interop;

namespace FenveZa.ElreVia.DralaTia.WpfHelpers
{
    /// <summary>
    /// A WPF-Windows adapter class for use in ElreVia dialogs
    /// </summary>
    public class Win32WindowAdapter : System.Windows.Forms.IWin32Window   // WinForms' Win32 interface
    {
        Window _wpfWindow;
        IntPtr _handle;

        /// <summary>
        /// The constructor for the adapter (so that we can serve one of the parameters as the window that's being serviced). 
        /// </summary>
        /// <param name="wpfWindow">The WPF window we are interacting with</param>
        public Win32WindowAdapter( Window wpfWindow )
        {
            _wpfWindow = wpfWindow;
            // A zero handle marks "not fetched yet"; the first Handle read fills it in.
            _handle = IntPtr.Zero;
        }

        /// <summary>
        /// WPF-Windows handle property
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // Handle is initially IntPtr.Zero; we have to get it via the WindowInteropHelper since the target WPF window may need to be 
                // created on-demand (which is what EnsureHandle does).
                if( _handle == IntPtr.Zero )
                {
                    WindowInteropHelper interopHelper = new WindowInteropHelper( _wpfWindow );
                    // EnsureHandle creates the window's HWND without showing the window, so a
                    // WinForms owner can use it before the window is displayed.
                    _handle = interopHelper.EnsureHandle();
                }
                // The handle is cached after the first read and reused from then on.
                return _handle;
            }
        }
    }
}
