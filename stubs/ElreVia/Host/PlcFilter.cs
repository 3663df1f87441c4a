// Stand-in for the host platform: the device catalogue's filter of PLCs: the programmable devices
// (device type 4096).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{03C2B5AE-3177-4457-8F3F-24B86BB94F8B}")]
    public class PlcFilter : IDeviceCatalogueFilter
    {
        public const int ProgrammableDeviceType = 4096;

        public bool Match(IDeviceDescription device) => device?.DeviceIdentification?.Type == ProgrammableDeviceType;
    }
}
