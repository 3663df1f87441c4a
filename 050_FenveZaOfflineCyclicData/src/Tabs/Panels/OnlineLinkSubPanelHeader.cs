/*
 * A header control whose first column label is fixed at construction: "Link ID" when a device or
 * link is selected, otherwise "Link Device".
 */
using System.Windows.Controls;

namespace FenveZa.OfflineCyclicData.Tabs.Panels
{
    public partial class OnlineLinkSubPanelHeader : UserControl
    {
        public string FirstColumnHeader { get; private set; }
        public OnlineLinkSubPanelHeader(bool deviceOrLinkSelected) {
            FirstColumnHeader = deviceOrLinkSelected ? "Link ID" : "Link Device";
            this.InitializeComponent();
        }
    }

}
