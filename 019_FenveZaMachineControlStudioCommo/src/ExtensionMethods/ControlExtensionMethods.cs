using System.Collections.Generic;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.Common.ExtensionMethods
{
    /// <summary>
    /// Extension methods for Windows Forms controls
    /// </summary>
    public static class ControlExtensionMethods
    {
        /// <summary>
        /// The control's child controls of the type, at any depth (outer ones first).
        /// </summary>
        public static IEnumerable<T> GetControls<T>(this Control control) where T : Control
        {
            foreach (Control child in control.Controls)
            {
                if (child is T found)
                {
                    yield return found;
                }
                foreach (T inner in child.GetControls<T>())
                {
                    yield return inner;
                }
            }
        }
    }
}
