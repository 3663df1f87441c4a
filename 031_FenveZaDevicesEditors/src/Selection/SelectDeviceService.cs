/*
 * Lets callers pick an online device through SelectOnlineDeviceDialog and returns the choice in
 * out parameters. Each overload shows the dialog modally and reads the results before the using
 * block disposes it.
 */
namespace FenveZa.Devices.Editors.Selection
{
	using System.Windows.Forms;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Device;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.DeviceEditor;

    [TypeGuid("{2518DBFF-19C1-4041-9004-1CE6871406D2}")]
    public class SelectDeviceService : ISelectDeviceService2
    {
        #region ISelectDeviceService Members
    
        /// <summary>
        /// On OK, returns the gateway name, device address and identification the dialog stored;
        /// any other result sets all three to null, as does an OK where no gateway was found.
        /// </summary>
        public void Invoke(IWin32Window window, out string stGateway, out IDeviceAddress address, out IDeviceIdentification deviceIdent)
        {
            using (SelectOnlineDeviceDialog dialog = new SelectOnlineDeviceDialog())
            {
                if (dialog.ShowDialog(window) == DialogResult.OK)
                {
                    stGateway = dialog.GetSelectedGateway;
                    address = dialog.GetSelectedDeviceAddress;
                    deviceIdent = dialog.GetSelectedDeviceIdent;
                }
                else
                {
                    stGateway = null;
                    address = null;
                    deviceIdent = null;
                }
            }
        }

        /// <summary>
        /// Same flow as the overload above, but returns the device's target description in place of
        /// its address.
        /// </summary>
        public void Invoke(IWin32Window window, out string stGateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceIdent)
        {
            using (SelectOnlineDeviceDialog dialog = new SelectOnlineDeviceDialog())
            {
                if (dialog.ShowDialog(window) == DialogResult.OK)
                {
                    stGateway = dialog.GetSelectedGateway;
                    targetDesc = dialog.GetSelectedTargetDesc;
                    deviceIdent = dialog.GetSelectedDeviceIdent;
                }
                else
                {
                    stGateway = null;
                    targetDesc = null;
                    deviceIdent = null;
                }
            }
        }

        #endregion
    }
}
