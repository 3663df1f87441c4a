/*
 * Fails a device that has sub-objects when its real-time interface address is unset or shared with
 * another such device.
 */
using System.Linq;
using System.Net;

using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Properties;

using _3S.ElreVia.Core.Components;

namespace FenveZa.OfflineCyclicData.Validation.Device
{
    [TypeGuid("{DAEB85C2-7D4D-4BE3-A561-DCB7084B712D}")]
    internal class DuplicateOrEmptyIPAddressRule : RuleDeviceBase
    {
        public override string Name => Resources.DuplicateIpAddressRule_Name;

        public override string Description => Resources.DuplicateIpAddressRule_Description;

        public override void Run(System.Collections.Generic.IEnumerable<ILinkDevice> devices, ILinkDevice device)
        {
            // Devices without sub-objects are neither checked here nor counted in the duplicate
            // test.
            if (device.MetaObject.SubObjectGuids.Any())
            {
                if (device.RtInterfaceAddress == null || Equals(device.RtInterfaceAddress, IPAddress.Any))
                {
                    RaiseFailureException("The modules Real Time Ethernet address is required. Double click here to setup the module...");
                }

                // The device matches itself, so the count exceeds one only when another device
                // with sub-objects has the same address, for example two devices at 192.168.1.10.
                if (devices.Where(d => Equals(d.RtInterfaceAddress, device.RtInterfaceAddress) && d.MetaObject.SubObjectGuids.Any()).Count() > 1)
                {
                    RaiseFailureException(Resources.DuplicateIpAddressRule_Failure_Format, device, device.RtInterfaceAddress);
                }
            }
        }
    }
}
