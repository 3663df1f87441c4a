/*
 * Declares the Win32 SendMessage import and the edit-control message that sets a cue banner, the
 * hint text shown in an empty text box.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.DeviceEditor.Util;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// class containing common helpers
    /// </summary>
    public static class ControlsHelper
    {
        private const UInt32 ECM_FIRST = 0x1500;
        /// <summary>
        /// Derived from the edit-control message base ECM_FIRST plus one.
        /// </summary>
        public const UInt32 EM_SETCUEBANNER = ECM_FIRST + 1;

        /// <summary>
        /// The string lParam is marshalled as a UTF-16 pointer, which is the form EM_SETCUEBANNER
        /// expects for the banner text.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg, UInt32 wParam, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string lParam);
    }

}
