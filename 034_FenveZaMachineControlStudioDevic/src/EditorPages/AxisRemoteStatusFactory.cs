using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    /// <summary>
    /// This creates an editor, when the user chooses the ‘Edit Device’ command from the context menu of an existing axis controller object.
    /// https://infosys.beckhoff.com/english.php?content=../content/1033/tcplcsampleprojects/html/tcsamplesplcopenmcapacisamplecontrollers.htm&id=737718272260201162
    /// </summary>
    [TypeGuid("{2C924E05-FFEB-40A4-891A-C4A8EEFA7B30}")]
    public class AxisRemoteStatusFactory : IConnectorEditorFactory
    {
        /// <summary>
        /// Create a device editor. This member of the ‘IDeviceEditorFactory’ interface should create a suitable editor using the paramFilter delegate to modify the visibility of any parameters contained.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="connector">There can be no more than just one connector.</param>
        /// <param name="paramFilter">The callback which you can use to hide or make visible specific readonly axis parameters.</param>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // The deviceObject, connector and paramFilter arguments are not used; the page is
            // always an AxisRemoteStatusPage.
            return new Util.BaseDeviceEditor(new AxisRemoteStatusPage());
        }
        /// <summary>
        /// The GetMatch member of the ‘IDeviceEditorFactory’ interface, is expected to return an integer value indicating how well your editor matches the device.
        /// This allows the IDE to select the correct editor to use when the user wishes to edit the object’s parameters.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // A device with no identification or a blank Id is never matched.
            if (!string.IsNullOrWhiteSpace(deviceObject?.DeviceIdentification?.Id))
            {
                // Any type of axis device, but this specific AXREMOTEINTERFACE type is this axis remote device type.
                if (deviceObject.DeviceIdentification.Type != 45003)
                    return -1;

                // Somewhat higher score that the more generic BaseDeviceEditorFactory returns
                return 1000;
            }

            // -1 means this factory does not offer an editor for the device.
            return -1;
        }
    }
}
