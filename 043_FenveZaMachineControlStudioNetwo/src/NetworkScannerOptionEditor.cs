using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.NetworkScanner.Properties;
using System.Drawing;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.NetworkScanner
{
    /// <summary>
    /// This class manages the save load of Network Scanner Plugin.
    /// </summary>
    [TypeGuid("{7FCE83BF-DD5F-4F22-86C7-58A1C396F0E0}")]
    [StorageVersion("1.3.90.0")]
    public class NetworkScannerOptionEditor : IOptionEditor
    {
        /// <summary>
        /// Gets the description of the editor.
        /// </summary>
        public string Description => Name;

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        public Icon LargeIcon => SmallIcon;

        /// <summary>
        /// Gets the name of the editor.
        /// </summary>
        public string Name => Resources.NetworkScannerOptions_Name;

        /// <summary>
        /// Gets the option file type.
        /// </summary>
        public OptionRoot OptionRoot => OptionRoot.Settings;

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        public Icon SmallIcon => Resources.NetworkScanner.ToIcon();

        /// <summary>
        /// Create the options control.
        /// </summary>
        /// <returns>Instance that extends System.Windows.Forms.Control</returns>
        public Control CreateControl() => new NetworkScannerOptionControl();

        /// <summary>
        /// Save the options.
        /// </summary>
        /// <param name="control">System.Windows.Forms.Control to be save.</param>
        /// <param name="stMessage">Error message.</param>
        /// <param name="failedControl">System.Windows.Forms.Control that failed to save.</param>
        /// <returns>True or False</returns>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
                   => ((NetworkScannerOptionControl)control).Save(ref stMessage, ref failedControl);
    }
}
