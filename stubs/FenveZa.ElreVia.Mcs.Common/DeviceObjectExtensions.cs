// Stand-in for the maker's common library: what a device object tells of itself.
using System;
using System.Linq;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.ElreVia.Mcs.Common
{
    public static class DeviceObjectExtensions
    {
        /// <summary>True where one of the device's connectors is an Ethernet interface.</summary>
        public static bool IsEthernet(this IDeviceObject device)
        {
            return device?.Connectors?.OfType<IConnector>().Any(c => c.Interface?.IndexOf("Ethernet", StringComparison.OrdinalIgnoreCase) >= 0) == true;
        }
    }
}
