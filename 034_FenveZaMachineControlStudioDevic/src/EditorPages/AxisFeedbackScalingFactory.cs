/*
 * Offers an axis feedback scaling editor page for matching devices. GetMatch accepts a device only
 * if its identification type is 45000 to 45003 and its Id equals one exact string, and Create then
 * wraps a new page in a base device editor.
 */
namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    using System;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.DeviceEditor;
    using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
    using System.Windows.Forms;

    [TypeGuid("{0449CD40-556F-4316-BE31-AFF505F0B028}")]
    public class AxisFeedbackScalingFactory : IConnectorEditorFactory
    {
        #region IConnectorEditorFactory Members

        /// <summary>
        /// The create editor
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="connector">The connector.</param>
        /// <param name="paramFilter">The param filter.</param>
        /// <returns>Returns the node editor for the connector.</returns>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // The device object, connector and parameter filter go unused, so every call builds a
            // fresh page and editor.
            return new BaseDeviceEditor(new AxisFeedbackScalingPage());
        }


        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // A null device, a null identification, or a blank Id returns -1 before Type is read.
            if (string.IsNullOrWhiteSpace(deviceObject?.DeviceIdentification?.Id))
            {
                return -1;
            }

            int type = deviceObject.DeviceIdentification.Type;
            bool isSupportedNode = type == 45000 || type == 45001 || type == 45003 || type == 45002;
            // Both tests must pass, and the Id check is exact string equality: type 45002 with Id
            // "1060 0001" gives 1000, while type 45004 gives -1.
            return isSupportedNode && deviceObject.DeviceIdentification.Id == "1060 0001" ? 1000 : -1;
        }

        #endregion
    }
}
