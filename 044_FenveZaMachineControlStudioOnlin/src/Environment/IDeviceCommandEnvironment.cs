using _3S.ElreVia.DeviceObject;
using System.Windows;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Environment
{
    /// <summary>
    /// The Device Command Environment interface, would be useful in ExecuteMitigationCommand, as it provide access to
    /// UI so the command can request input from the user.
    /// </summary>
    public interface IDeviceCommandEnvironment
    {
        /// <summary>
        /// Return true if this command can show UI - False indicates that a UI is not available, this might occur
        /// with certain report programs
        /// </summary>
        bool CanShowUI { get; }

        /// <summary>
        /// Get the device this command is executing for
        /// </summary>
        IDeviceObject Device { get; }

        /// <summary>
        /// Show a modal dialog
        /// </summary>
        /// <param name="winFormsDialog">Dialog to show</param>
        /// <returns>Default dialog result</returns>
        DialogResult ShowDialog(Form winFormsDialog);

        /// <summary>
        /// Show a modal WPF dialog
        /// </summary>
        /// <param name="wpfWindow">WPF window to show, set the Owner to the handler that is passed to balance the modal dialog, when it is show, IE.
        ///   <code>wpfWindow.Owner = Handler;</code>
        /// </param>
        /// <returns></returns>
        bool? ShowDialog(Window wpfWindow);
    }
}
