/*
 * Checks that a device does not use more multicast transport addresses than its capabilities
 * allow. The count goes up by one for each link whose address the multicast address pool
 * recognises.
 */
using System.Collections.Generic;
using System.Linq;

using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Utils;

using _3S.ElreVia.Core.Components;

namespace FenveZa.OfflineCyclicData.Validation.Device
{
    using static FenveZa.OfflineCyclicData.CyclicSysInstances;
    using FenveZa.OfflineCyclicData.Links;
    using FenveZa.OfflineCyclicData.Properties;

    [TypeGuid("{33576158-26F1-4EF4-B66B-2432A10526AB}")]
    internal class NumberOfMulticastAddressValidation : RuleDeviceBase
    {
        public override void Run(IEnumerable<ILinkDevice> devices, ILinkDevice device)
        {            
            int multicastAddressCount = 0;
            int maxAllowedMulticastAddresses = device.DeviceCapabilities.MaxAllowedMulticastAddresses;

            List<ICyclicLink> links = device.GetLinks().ToList();

            foreach (ICyclicLink link in links)
            {
                // Links are counted, not distinct addresses, so two links sharing one multicast
                // address count twice.
                if (MulticastAddressPool.IsMulticastAddress(link.TransportAddress))
                {
                    multicastAddressCount++;
                }
            }
            
            // A count equal to the limit passes. With 10 multicast links and a limit of 8, the
            // message reports 10, 8 and the excess of 2.
            if (multicastAddressCount > maxAllowedMulticastAddresses)
            {
                RaiseFailureException(Resources.NumberOfMulticastAddressValidation_Format, device.FullDevicePathName, multicastAddressCount, maxAllowedMulticastAddresses, multicastAddressCount - maxAllowedMulticastAddresses);
            }
        }

        public override string Name => "Max Multicast Address Validation";

        public override string Description => Name;
    }
}
