namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.DeviceEditor;
    using _3S.ElreVia.DeviceObject;

    using FenveZa.ElreVia.Plugins.Common;

    using FenveZa.MachineControlStudio.Common.Helpers;

    /// <summary>
    /// GT8 drive settings editor factory.
    /// </summary>
    [TypeGuid("{C49EDA40-CFC2-4216-9B25-5D2A18E4924F}")]
    public class GT8DrivePropertiesPageFactory : IConnectorEditorFactory
    {
        /// <summary>
        /// Creates the connector editor for the specified connector at the specific device object.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="connector">The connector.</param>
        /// <param name="paramFilter"> The paramFilter.</param>
        /// <returns>The created connector editor.</returns>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // The arguments are not kept; the frame sets ConnectorEditorFrame and ConnectorId on
            // the returned page later.
            return new GT8DrivePropertiesPage();
        }

        /// <summary>
        /// Determines how well a connector editor matches a connector.
        /// </summary>
        /// <param name="deviceObject">the device object.</param>
        /// <param name="connector">The connector.</param>
        /// <returns>
        /// An integer between -1 and 255 stating how well the connector
        /// editor matches the connector object, where 255 is the highest rating,
        /// 0 is the lowest rating except -1, which means this connector editor does not match the connector.
        /// </returns>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // check the program image type and the connector types
            if (deviceObject != null && connector != null && deviceObject.DeviceIdentification != null && !string.IsNullOrEmpty(deviceObject.DeviceIdentification.Id))
            {
                // Both conditions must hold: program image data inside the project and a drive
                // connector interface. Otherwise the page does not match.
                if (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject) != CTProgramImageType.DriveUserProgram || !(connector.Interface == CTIdentifiers.DriveConnectorInterface))
                {
                    return -1;
                }
                else
                {
                    // 200 is a strong rating below the maximum of 255, so an editor rated higher
                    // can still win for the same connector.
                    return 200;
                }
            }

            // A missing device, connector or device id means no match.
            return -1;
        }
    }
}
