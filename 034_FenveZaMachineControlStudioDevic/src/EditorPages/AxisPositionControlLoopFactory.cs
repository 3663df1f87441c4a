using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    /// <summary>
    /// A factory to create the PLCopen Axis Position Control Loop parameters editor page
    /// </summary>
    [TypeGuid("{6D9ECA16-2FEB-440F-866D-2762124E1453}")]
    public class AxisPositionControlLoopFactory : IConnectorEditorFactory
    {
        /// <summary>
        /// Create an instance of the model parameter editor
        /// </summary>
        /// <param name="deviceObject">The device for which the editor shall be created.</param>
        /// <param name="connector">The connector for which the editor shall be created.</param>
        /// <param name="paramFilter">A delegate that can be used to determine which parameters of the device object
        /// should be edited by this editor.
        /// </param>
        /// <returns>The new editor.</returns>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // The arguments are ignored; the page is the same for every matching device and
            // connector.
            return new Util.BaseDeviceEditor(new AxisPositionControlLoopPage());
        }

        /// <summary>
        /// Determine if a factory will create a connector editor for the given connector and device.
        /// Editors are shown in tabs corresponding to the device connector on which the editor was opened.
        /// For all available editors where GetMatch does not return -1 the best matching editor is used, where 
        /// the editor creator returning the highest value wins. Returning 0 always returns the default editor.
        /// </summary>
        /// <returns>
        /// Match grade:
        ///    0 .. default editor (cannot be overridden), 
        ///  100 .. default editor provided by configurator, 
        ///  200 .. editor provided by configurator customization, 
        ///  300 .. editor provided by device customization plugin,
        ///  -1 .. editor does not apply
        ///  400 .. editor overriding other editors.
        /// </returns>
        /// <param name="deviceObject">The device for which the editor should be created</param>
        /// <param name="connector">The connector, for which the editor should be created</param>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // A null device, null identification or blank Id returns -1 here, so the Type and Id
            // reads below never see null.
            if (!string.IsNullOrWhiteSpace(deviceObject?.DeviceIdentification?.Id))
            {
                // Only two types are accepted here, so a device of type 0xAFCA gets the limits
                // page but not this one.
                if ((deviceObject.DeviceIdentification.Type == 0xAFCB || //For CANSync
                    deviceObject.DeviceIdentification.Type == 0xAFC8) //For MCi200
                    && deviceObject.DeviceIdentification.Id == "1060 0001") //For PLCopen
                {
                    // 1000 tops every listed grade, so this editor replaces any other for the
                    // connector.
                    return 1000;
                }
            }
            // -1 means the editor does not apply and the factory is skipped.
            return -1;
        }
    }
}
