/*
 * Option page for the trace watch settings, registered under the user option root. It shows the
 * same resource string as both name and description and reuses the small icon as the large one. It
 * creates a TraceWatchOptionControl for editing and saves by handing the work back to that
 * control.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using System.Drawing;
    using System.Windows.Forms;
    using FenveZa.Application.TraceWatchlist.Controls;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Options;
    using _3S.ElreVia.Core.Components;

    [TypeGuid("{60C43680-B014-4280-868E-ED5B62598292}")]
    [StorageVersion("1.3.90.0")]
    class TraceWatchOptionEditor : IOptionEditor
    {
        public string Description
        {
            get
            {
                return Properties.Resources.AdvancedWatchListFactory_Name;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Resources.AdvancedWatchListFactory_Name;
            }
        }

        public OptionRoot OptionRoot
        {
            get
            {
                return OptionRoot.User;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return global::FenveZa.Application.TraceWatchlist.Properties.Resources.TraceWatchListSmall;
            }
        }

        public Control CreateControl()
        {
            return new TraceWatchOptionControl();            
        }

        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            // The control passed in must be the one from CreateControl, since the cast throws
            // InvalidCastException otherwise. The save result, the message and the failing control
            // all come from that control.
            return ((TraceWatchOptionControl)control).Save(ref stMessage, ref failedControl);
        }
    }
}
