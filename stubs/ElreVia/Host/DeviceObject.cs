// Stand-in for the host platform: a device of a project, identified by device type and id (stored
// fields). No device descriptions are installed under the stand-in, so a device has no
// description (DeviceInfo).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}")]
    public class DeviceObject : PlainObject, IDeviceObject5
    {
        [DefaultSerialization("DeviceType")]
        private int _nDeviceType;

        [DefaultSerialization("DeviceId")]
        private string _stDeviceId = string.Empty;

        [DefaultSerialization("DeviceVersion")]
        private string _stDeviceVersion = string.Empty;

        public DeviceObject()
        {
        }

        public DeviceObject(int nType, string stId, string stVersion)
        {
            _nDeviceType = nType;
            _stDeviceId = stId;
            _stDeviceVersion = stVersion;
        }

        public IDeviceIdentification DeviceIdentification => new DeviceIdentification(_nDeviceType, _stDeviceId, _stDeviceVersion);

        public IDeviceIdentification DeviceIdentificationNoSimulation => DeviceIdentification;

        public IDeviceInfo DeviceInfo => null;

        /// <summary>Where the device is reached; kept in memory with the object.</summary>
        public ICommunicationSettings CommunicationSettings { get; } = new CommunicationSettings();
    }
}
