/*
 * Resolves an IP address and port into a device address through an edge gateway's block-driver
 * resolve call. The public method connects the gateway if needed and starts the asynchronous
 * resolve. It then processes events until a completion callback clears the scan flag or 15 seconds
 * pass. A device callback stores the address of a matching target in an instance field, which is
 * returned afterwards; null means that no match arrived or that the gateway lacks IGateway2. The
 * finally block disconnects the gateway.
 */
using System;
using System.Net;
using _3S.ElreVia.Core.Online;
using GwClient = _3S.ElreVia.Core.Online.GwClient;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    /// <summary>
    /// Handler for an asynchronous call to retrieve a device address from the edge gateway.
    /// </summary>
    public class DeviceAddressHandler : ICASDeviceAddressHandler
    {
        /// <summary>
        /// Handle of the pending resolve call, kept so the completion callback can end it.
        /// </summary>
        private IAsyncResult _asyncResForEnumDevices;
        private IDeviceAddress _address;

        /// <summary>
        /// True while a resolve is pending; the wait loop spins on it, and both the completion
        /// callback and the finally block clear it.
        /// </summary>
        public bool _bScanInProgress { get; private set; }

        /// <summary>
        /// This method gets a device address for a perticular IP address and Port. 
        /// </summary>
        /// <param name="ip">IP address</param>
        /// <param name="usPort">Port</param>
        /// <param name="gateway"></param>
        /// <param name="type"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public IDeviceAddress GetDeviceAddressForIPAddress(IPAddress ip, ushort usPort, IGateway gateway, GwClient.BlockDriverType type, BlockDriverFlags flags)
        {
            // Cleared first, so a result left from an earlier call is not returned when no device
            // answers.
            _address = null;
            var gateway2 = gateway as IGateway2;
            if (gateway2 != null)
            {
                try
                {
                    if (!gateway.IsConnected)
                        gateway.Connect();

                    if (gateway.IsConnected)
                    {
                        _bScanInProgress = true;
                        DoGetDeviceAddress(ip, usPort, gateway, type, flags, gateway2);
                    }
                    else
                    {
                        throw new GWNotConnectedException("Could not conenct to Gateway");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    _bScanInProgress = false;

                    //Disconnect
                    if (gateway.IsConnected)
                        gateway.Disconnect();
                }
            }
            return _address;
        }

        private void DoGetDeviceAddress(IPAddress ip, ushort usPort, IGateway gateway, GwClient.BlockDriverType type, BlockDriverFlags flags, IGateway2 gateway2)
        {
            DateTime dtNow = DateTime.Now;
            TimeSpan span = new TimeSpan(0, 0, 0, 15);
            // The request payload packs the port and IPv4 address into six bytes. The gateway is
            // passed as async state, so the completion callback can end the call and disconnect.
            _asyncResForEnumDevices = gateway2.BeginResolveBlockDriverAddress(type, (byte)flags, (byte)GwClient.BlockDriverFlags.FLAG_DEVSCAN_IP, GetIPAddressAndPortBytes(ip, usPort), new EnumDevicesCallback(DeviceCallback), new AsyncCallback(ResolveBlkDrvAddrComplete), gateway);
            if (!_asyncResForEnumDevices.CompletedSynchronously)
            {
                // Events are processed while waiting for the completion callback to clear the
                // flag; after 15 seconds the loop stops, and whatever address was stored by then
                // is returned.
                while (_bScanInProgress)
                {
                    AsyncHelper.DoEvents();

                    //Exit if we waited for 15 seconds
                    if ((DateTime.Now - dtNow) > span)
                        break;
                }
            }
        }

        internal static byte[] GetIPAddressAndPortBytes(IPAddress ipaddress, ushort usPort)
        {
            byte[] addr = new byte[6];
            try
            {
                byte[] ip4 = ipaddress.GetAddressBytes();
                addr[0] = (byte)(usPort >> 8);
                addr[1] = (byte)usPort;
                for (int i = 2; i < 6; i++)
                    addr[i] = ip4[i - 2];
            }
            catch
            { }

            return addr;
        }

        /// <summary>
        /// Callback to retrieve the address
        /// </summary>
        /// <param name="devDesc"></param>
        /// <param name="asyncRes"></param>
        private void DeviceCallback(ITargetDescription devDesc, IAsyncResult asyncRes)
        {
            var targetDescription3 = devDesc as ITargetDescription3;
            // Only targets whose block driver is BD_Ethernet4Router are taken; a later match
            // overwrites an earlier one.
            if (targetDescription3 != null && targetDescription3.BlockDriver == GwClient.BlockDriverType.BD_Ethernet4Router)
            {
                _address = targetDescription3.Address;
            }
        }

        /// <summary>
        /// Resolve block driver address complete
        /// </summary>
        /// <param name="asyncRes"></param>
        private void ResolveBlkDrvAddrComplete(System.IAsyncResult asyncRes)
        {
            IGateway2 gw = null;
            try
            {
                gw = asyncRes.AsyncState as IGateway2;
                if (gw == null)
                    return;

                if (_asyncResForEnumDevices != null)
                    gw.EndResolveBlockDriverAddress(_asyncResForEnumDevices);

                //Disconnect
                if (gw.IsConnected)
                    gw.Disconnect();
            }
            catch (Exception)
            {
                //Disconnect
                if (gw.IsConnected)
                    gw.Disconnect();

                throw;
            }
            finally
            {
                _bScanInProgress = false;
            }
        }
    }
}
