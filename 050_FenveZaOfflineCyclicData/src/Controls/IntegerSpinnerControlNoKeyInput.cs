using System.Windows.Input;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.OfflineCyclicData.Controls
{
    /// <summary>
    /// Integer spinner control without keyboard input
    /// </summary>
    public class IntegerSpinnerControlNoKeyInput : IntegerSpinnerControl
    {
        /// <summary>
        /// Every key is marked handled in the preview phase and the base is not called, so no key
        /// reaches the spinner.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            e.Handled = true;
        }
    }
}
