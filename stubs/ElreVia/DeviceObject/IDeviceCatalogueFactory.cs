// Stand-in for the host platform: a plug-in's filter of the device catalogue; for the object being
// replaced (null when a device is added) it tells whether a device of the catalogue is hidden.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceCatalogueFactory
    {
        bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice);
    }
}
