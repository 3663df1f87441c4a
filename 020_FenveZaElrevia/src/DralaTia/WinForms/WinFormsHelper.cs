using System.Windows.Forms;
using _3S.ElreVia.Core;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// Finds the windows of the host's main window that dialogs open over (016's task selection
    /// form).
    /// </summary>
    public static class WinFormsHelper
    {
        /// <summary>
        /// The host's main window, or null when there is none (running without a user interface).
        /// </summary>
        public static Form GetParentWinFrameForm()
        {
            return SystemInstances.EngineOrNull?.Frame?.Form;
        }
    }
}
