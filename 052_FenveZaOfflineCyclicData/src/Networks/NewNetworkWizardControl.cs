/*
 * Wizard page whose constructor builds its designer layout: one description label.
 */
using System.Windows.Forms;

namespace FenveZa.OfflineCyclicData.Networks
{
    public partial class NewNetworkWizardControl : UserControl
    {
        public NewNetworkWizardControl()
        {
            InitializeComponent();
        }
    }
}
