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

        /// <summary>
        /// The mouse position of an event raised by a child control (the sender), in the target's
        /// coordinates (the watch lists' rows hand their clicks on to the list and its view).
        /// </summary>
        public static System.Drawing.Point TranslateMouseLocation(this Control target, object sender, MouseEventArgs e)
        {
            var source = sender as Control;
            return source == null || source == target ? e.Location : target.PointToClient(source.PointToScreen(e.Location));
        }

        /// <summary>The mouse event of a child control (the sender) as the target would have got it.</summary>
        public static MouseEventArgs TranslateMouseEventArgs(this Control target, object sender, MouseEventArgs e)
        {
            var location = TranslateMouseLocation(target, sender, e);
            return new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);
        }
    }
}
