// Stand-in for the host platform: a library that a device's description requires
// (<RequiredLib Name="…" Version="…" Vendor="…" Placeholder="…"/> in the installed form): by name,
// version and vendor, or through a placeholder.
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class RequiredLib : IRequiredLib4
    {
        public RequiredLib(string stLibName, string stVersion, string stVendor, string stPlaceHolderLib)
        {
            LibName = stLibName;
            Version = stVersion;
            Vendor = stVendor;
            PlaceHolderLib = stPlaceHolderLib;
        }

        public string LibName { get; }

        public string Version { get; }

        public string Vendor { get; }

        public string PlaceHolderLib { get; }
    }
}
