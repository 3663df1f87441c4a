/*
 * Offers the trip log page as a connector editor. It uses the same match rule and score as
 * DriveStatusFactory, so both factories return 200 for the same device and connector. Create
 * ignores its arguments and returns a fresh DriveTripLogPage. That page finds its device later,
 * through the editor frame, when Reload runs.
 */
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.Comms.Trips;
using FenveZa.ElreVia.DriveStatus.UI;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.DriveStatus.Factories
{
    [TypeGuid("{6C6F539F-AB28-4FD8-AD70-66DF1BC4E748}")]
    internal class DriveTripLogFactory : IConnectorEditorFactory
    {
        public _3S.ElreVia.DeviceEditor.IConnectorEditor Create(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject, _3S.ElreVia.DeviceObject.IConnector connector, HideParameterDelegate paramFilter)
        {
            return new DriveTripLogPage();
        }


        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // The check stops early on a missing device, connector or identification, or an empty
            // Id, so the interpreter is only consulted for identified devices.
            if (deviceObject != null && (connector != null) && (deviceObject.DeviceIdentification != null)
                 && !string.IsNullOrEmpty(deviceObject.DeviceIdentification.Id))
            {
                var typeIdentifier = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject);
                // Example: a Drive image on any interface other than the drive connector interface
                // returns -1.
                return (typeIdentifier == CTProgramImageType.Drive && connector.Interface == (CTIdentifiers.DriveConnectorInterface)) ? 200 : -1;
            }

            return -1;
        }
    }
}
