// Stand-in for the host platform: a control on a connector's status page; the page sets its
// connector and frame before it shows the control.
using System.Windows.Forms;

namespace _3S.ElreVia.DeviceEditor
{
    public interface IStatusPageAdditionalControl
    {
        int ConnectorId { get; set; }

        IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        UserControl GetControl();
    }
}
