/*
 * Builds the general editor page for an axis connector and decides which devices that page applies
 * to. Create ignores its arguments and wraps a fresh AxisGeneralPage in a BaseDeviceEditor.
 * GetMatch returns 1000 only for a device whose identification type is one of four listed codes
 * and whose Id equals one exact string; otherwise it returns -1.
 */
using System;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.STObject;
using _3S.ElreVia.Core.Device;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models;
using System.Windows.Forms;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.PropertyView;


namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    /// <summary>
    /// Factory class used to create the editor pages for the PLCopen Axis.
    /// </summary>
    [TypeGuid("{D6D472DB-D8AA-45BC-8D76-F1DDD9856AF5}")]
    public class AxisGeneralFactory : IConnectorEditorFactory
    {
        #region IConnectorEditorFactory Members
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // Each call builds a new page; the device object, connector and parameter filter are
            // not used.
            return new BaseDeviceEditor(new AxisGeneralPage());
        }
        #endregion

        /// <summary>
        /// Matches the factory with the correct device
        /// </summary>
        /// <param name="deviceObject">The Elrevia deviceobject</param>
        /// <param name="connector">The connector</param>
        /// <returns>The match value</returns>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // A null device, a null identification or a blank Id all fall through to the else
            // branch and give -1.
            if (!string.IsNullOrWhiteSpace(deviceObject?.DeviceIdentification?.Id))
            {
                // Both parts must hold: type 45002 with Id "1060 0001" passes, while type 45002
                // with another Id, or that Id with type 45004, returns -1.
                if (!((deviceObject.DeviceIdentification.Type == 45000
                        || deviceObject.DeviceIdentification.Type == 45001
                        || deviceObject.DeviceIdentification.Type == 45003 
                        || deviceObject.DeviceIdentification.Type == 45002)
                        && deviceObject.DeviceIdentification.Id == "1060 0001"))
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }

            return 1000;
        }
    }
}
