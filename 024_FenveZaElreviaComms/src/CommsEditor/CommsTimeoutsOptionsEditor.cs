/*
 * Exposes the timeouts page as an application-level option editor. CreateControl builds a new
 * CommsTimeoutsOptionControl, and Save forwards to that control's own Save. The name, description
 * and icons come from project resources.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
using FenveZa.ElreVia.Comms.Properties;
using System.Drawing;

namespace FenveZa.ElreVia.Comms.CommsEditor
{
    [TypeGuid("{0A2E34FF-D63C-44A2-8DB4-9AFFCFC29F33}")]
    [StorageVersion("1.9.3.3")]
    public class CommsTimeoutsOptionsEditor : IOptionEditor {
        #region IOptionEditor Members

        public Control CreateControl() {
            return new CommsTimeoutsOptionControl();
        }

        /// <summary>
        /// Save updated communications timeouts to ExternModule
        /// </summary>
        /// <param name="control">User UI control</param>
        /// <param name="stMessage">Error Message</param>
        /// <param name="failedControl">Input Box</param>
        /// <returns>Success or failure of save process</returns>
        public bool Save(Control control, ref string stMessage, ref Control failedControl) {
            // The control passed in must be one built by CreateControl; any other type makes the
            // cast throw InvalidCastException.
            return ((CommsTimeoutsOptionControl)control).Save(ref stMessage, ref failedControl);
        }

        public OptionRoot OptionRoot {
            get { return OptionRoot.ApplicationOptions; }
        }

        public string Name {
            get { return Resources.TimeoutEditorName; }
        }

        public string Description {
            // Description returns the same resource text as Name.
            get { return Resources.TimeoutEditorName; }
        }

        public Icon SmallIcon {
            get { return Resources.CommsTimer; }
        }

        public Icon LargeIcon {
            // The large icon is the same small icon resource.
            get { return SmallIcon; }
        }
        #endregion
    }
}
