// Stand-in for the host platform: a filter of the device catalogue.

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceCatalogueFilter
    {
        bool Match(IDeviceDescription device);
    }
}
