// Stand-in for the host platform: checks on device addresses.
namespace _3S.ElreVia.Core.Online
{
    public static class DeviceAddressHandler
    {
        /// <summary>Whether a connection can be made to the address: one with at least one component.</summary>
        public static bool CheckIfValidAddressForConnection(IDeviceAddress address) => address != null && address.Length > 0;
    }
}
