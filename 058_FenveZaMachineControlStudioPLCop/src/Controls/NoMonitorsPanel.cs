/*
 * Displays one centred label whose message is set by the caller when the panel is created.
 */
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    public partial class NoMonitorsPanel : UserControl
    {
        public NoMonitorsPanel(string text)
        {
            InitializeComponent();
            labelNoMonitorableDevs.Text = text;
        }
    }
}
