// Stand-in for the host platform: a plain device (controller) object of the project tree; it
// stores its device identification.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{07771248-2FB9-4459-A7FF-459E3C742ED3}")]
    public class PlainDeviceObject : GenericObject2, IDeviceObject
    {
        [DefaultSerialization("DeviceType")]
        private int _nDeviceType;

        [DefaultSerialization("DeviceId")]
        private string _stDeviceId = string.Empty;

        [DefaultSerialization("DeviceVersion")]
        private string _stDeviceVersion = string.Empty;

        public IMetaObject MetaObject { get; set; }

        public IDeviceIdentification DeviceIdentification => new DeviceIdentification(_nDeviceType, _stDeviceId, _stDeviceVersion);
    }
}
