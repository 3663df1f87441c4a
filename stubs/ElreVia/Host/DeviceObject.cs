// Stand-in for the host platform: a device of a project, identified by device type, id and version
// (and the module id for a module of a description) (stored fields). A new device takes its
// connectors and their parameters from the installed description of its identification (see
// DeviceRepository); without one it has none. Its DeviceInfo (name, vendor, …) is the one of that
// description (null without one).
using System.Collections.Generic;
using System.Linq;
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

        [DefaultSerialization("ModuleId")]
        private string _stModuleId;

        [DefaultSerialization("Disable")]
        private bool _bDisable;

        [DefaultSerialization("Connectors")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private DeviceConnector[] _connectors = new DeviceConnector[0];

        public DeviceObject()
        {
        }

        public DeviceObject(int nType, string stId, string stVersion)
            : this(nType, stId, stVersion, null)
        {
        }

        public DeviceObject(int nType, string stId, string stVersion, string stModuleId)
        {
            _nDeviceType = nType;
            _stDeviceId = stId;
            _stDeviceVersion = stVersion;
            _stModuleId = stModuleId;
            _connectors = DeviceRepository.Instance?.CreateConnectors(DeviceIdentification) ?? _connectors;
        }

        public IDeviceIdentification DeviceIdentification => string.IsNullOrEmpty(_stModuleId)
            ? new DeviceIdentification(_nDeviceType, _stDeviceId, _stDeviceVersion)
            : new ModuleIdentification(_nDeviceType, _stDeviceId, _stDeviceVersion, _stModuleId);

        public IDeviceIdentification DeviceIdentificationNoSimulation => DeviceIdentification;

        public IDeviceInfo DeviceInfo => DeviceRepository.Instance?.GetDevice(DeviceIdentification)?.DeviceInfo;

        public IConnectorCollection Connectors
        {
            get
            {
                foreach (DeviceConnector connector in _connectors)
                    connector.Device = this;
                return new ConnectorCollection(_connectors);
            }
        }

        public bool Disable
        {
            get => _bDisable;
            set => _bDisable = value;
        }
        /// <summary>Where the device is reached; kept in memory with the object.</summary>
        public ICommunicationSettings CommunicationSettings { get; } = new CommunicationSettings();
    }
}
