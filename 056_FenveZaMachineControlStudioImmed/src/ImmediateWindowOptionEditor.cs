/*
 * Registers an options page for the immediate window in the environment views section, using the
 * window's resource name and icon. The options host calls CreateControl to build the page, then
 * passes that same control back to Save. Only a successful save sends the update notification.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
using FenveZa.MachineControlStudio.ImmediateWindow.Properties;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    /// <summary>
    /// The type GUID and storage version identify this options page to the ELREVIA component
    /// system; changing them makes it a different component.
    /// </summary>
    [TypeGuid("{FF02BA90-45C3-4A53-9234-8A81573ACEBE}")]
    [StorageVersion("1.3.90.0")]
    internal class ImmediateWindowOptionEditor : IOptionEditor
    {
        public string Description { get { return Resources.ImmediateWindowName; } }
        /// <summary>
        /// The small icon also serves as the large icon.
        /// </summary>
        public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }
        public string Name { get { return Resources.ImmediateWindowName; } }
        public OptionRoot OptionRoot { get { return OptionRoot.EnvironmentViews; } }
        public System.Drawing.Icon SmallIcon { get { return Resources.ImmediateWindowIcon; } }
        public Control CreateControl()
        {
            return new ImmediateWindowOptionControl();
        }

        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            // The cast expects the control built by CreateControl; any other control type throws
            // InvalidCastException.
            var success = ((ImmediateWindowOptionControl)control).Save(ref stMessage, ref failedControl);
            if (success)
            {
                OptionsHelper.NotifyUpdated();
            }
            return success;
        }
    }
}
