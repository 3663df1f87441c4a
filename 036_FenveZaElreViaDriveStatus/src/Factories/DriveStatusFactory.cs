/*
 * Offers the drive status page as a connector editor. GetMatch scores a device and connector pair,
 * and Create returns a new DriveStatusPage without using its arguments.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using DriveStatus;

namespace FenveZa.ElreVia.DriveStatus.Factories
{

    [TypeGuid("{58AC09D3-77AA-45A6-A446-C1741C7F9BCC}")]
    internal class DriveStatusFactory : IConnectorEditorFactory
    {
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new DriveStatusPage();
        }
        
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // The device, the connector, the identification and a non-empty Id are all checked
            // before the interpreter is asked for the image type, so an unidentified device scores
            // -1 without that lookup.
            if (deviceObject != null && (connector != null) && (deviceObject.DeviceIdentification != null)
                && !string.IsNullOrEmpty(deviceObject.DeviceIdentification.Id))
            {

                var typeIdentifier = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject);                
                // The score is 200 only for a Drive image on the drive connector interface; every
                // other case gives -1.
                return (typeIdentifier == CTProgramImageType.Drive && connector.Interface == (CTIdentifiers.DriveConnectorInterface)) ? 200 : -1;                                
            }

            return -1;
        }        
    }
}
