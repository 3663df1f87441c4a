/*
 * Decides whether a device gets the communication editor page and creates that page. GetMatch
 * returns -1 when the device disallows direct communication or has no IConnector12 connector
 * listing "CTCommunicationPage" among its allowed pages, and returns 0 otherwise. Create returns a
 * new CommunicationPage for any device.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using System.Linq;

namespace FenveZa.Devices.Editors
{
    [TypeGuid("{4E442969-005F-494E-B72B-8A63F578C08A}")]
    public class CommunicationEditorFactory : IDeviceCommunicationEditorFactory
    {
        public int GetMatch(IDeviceObject deviceObject)
        {

            if (deviceObject.AllowsDirectCommunication == false)
            {
                return -1;
            }

            // Only add the communication tab for devices whose connectors allow it
            var ctConnector = deviceObject.Connectors.OfType<IConnector12>().FirstOrDefault(c => c.AllowedPages.Contains("CTCommunicationPage"));
            
            // we can add it....
            if (ctConnector != null)
            {
                return 0;
            }

            return -1;
        }

        public ICommunicationEditor Create(IDeviceObject deviceObject)
        {
            return new CommunicationPage();
        }

    }
}
