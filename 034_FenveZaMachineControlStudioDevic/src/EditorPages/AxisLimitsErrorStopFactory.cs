using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    /// <summary>
    /// A factory to create the PLCopen Axis Limits and Error Stop parameters editor page
    /// </summary>
    [TypeGuid("{3185CBD5-8337-4833-A60B-F14BC7C86743}")]
    public class AxisLimitsErrorStopFactory : IConnectorEditorFactory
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
            // The device, connector and parameter filter are not used; every device that passes
            // GetMatch gets the same page wrapped in the shared base editor.
            return new Util.BaseDeviceEditor(new AxisLimitsErrorStopPage());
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
            // The null-conditional chain makes a null device or identification, or a blank Id,
            // fall through to -1 before Type and Id are read without checks.
            if (!string.IsNullOrWhiteSpace(deviceObject?.DeviceIdentification?.Id))
            {
                // Type and Id must both match; the Type alone does not decide, so a listed type
                // with another profile Id gets -1.
                if ((deviceObject.DeviceIdentification.Type == 0xAFC8 ||        //For MCi200
                     deviceObject.DeviceIdentification.Type == 0xAFCB ||        //For CANSync
                     deviceObject.DeviceIdentification.Type == 0xAFCA)          //For SyncDrive
                    && deviceObject.DeviceIdentification.Id == "1060 0001")     //For PLCopen
                {
                    // 1000 is above every grade in the table, including 400, so this page wins
                    // over any other editor offered for the connector.
                    return 1000;
                }
            }
            // -1 removes this factory from the choice, leaving the tab to other editors.
            return -1;
        }
    }
}
