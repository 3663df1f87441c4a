// Stand-in for the host platform: a device of a project, identified by device type, id and version
// (and the module id for a module of a description) (stored fields). A new device takes its
// connectors and their parameters from the installed description of its identification (see
// DeviceRepository); without one it has none. Its DeviceInfo (with the vendor's own block) and the
// types of its functional children are those of that description (without one: an empty DeviceInfo
// and no functional children). Its generic function "AddConnector" adds a parent connector (the
// host's connector XML) and plugs a device of the slot's default module into it when that module
// is installed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}")]
    public class DeviceObject : PlainObject, IDeviceObject10, IGenericInterfaceExtensionProvider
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

        /// <summary>The device becomes one of this identification (Update Device); its connectors stay.</summary>
        internal void SetIdentification(Core.Device.IDeviceIdentification identification)
        {
            _nDeviceType = identification.Type;
            _stDeviceId = identification.Id;
            _stDeviceVersion = identification.Version;
        }

        public IDeviceInfo DeviceInfo => DeviceRepository.Instance?.GetDeviceInfo(DeviceIdentification);

        public Guid[] FunctionalChildrenTypeGuids => DeviceRepository.Instance?.GetFunctionalChildren(DeviceIdentification) ?? new Guid[0];

        public IConnectorCollection Connectors
        {
            get
            {
                foreach (DeviceConnector connector in _connectors)
                    connector.Device = this;
                return new ConnectorCollection(_connectors);
            }
        }

        /// <summary>The interfaces of the device's parent connectors.</summary>
        public string[] GetPossibleInterfacesForInsert(int nInsertPosition) =>
            Connectors.Where(c => c.ConnectorRole == ConnectorRole.Parent).Select(c => c.Interface).Distinct().ToArray();

        public bool Disable
        {
            get => _bDisable;
            set => _bDisable = value;
        }
        /// <summary>Where the device is reached; kept in memory with the object.</summary>

        public ICommunicationSettings CommunicationSettings { get; } = new CommunicationSettings();

        /// <summary>As the device's description says (its attribute AllowsDirectCommunication).</summary>
        public bool AllowsDirectCommunication => (bool?)DeviceRepository.Instance?.GetDescription(DeviceIdentification)?.Attribute("AllowsDirectCommunication") ?? false;

        /// <summary>The application below the device runs its IO; the libraries it requires are its description's.</summary>
        public IDriverInfo DriverInfo => new DriverInfo(MetaObject?.SubObjectGuids.FirstOrDefault(g =>
            SystemInstances.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, g).Object is ApplicationObject) ?? Guid.Empty,
            DeviceRepository.Instance?.GetDescription(DeviceIdentification)?.Elements("RequiredLib").Select(l => new RequiredLib(
                (string)l.Attribute("Name"), (string)l.Attribute("Version"), (string)l.Attribute("Vendor"), (string)l.Attribute("Placeholder"))));

        public IIoModuleIterator CreateModuleIterator() => new IoModuleIterator(new IoModuleReference(this));

        /// <summary>A device raises none of its own events under the stand-in: nothing is kept.</summary>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
        }

        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
        }

        public bool IsFunctionAvailable(string stFunction) => stFunction == "AddConnector";

        /// <summary>"AddConnector": the device (in the project) gets the connector of the XML; a device
        /// of the slot's default module is added below it, named after its description (a module
        /// that is not installed leaves the slot empty).</summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument xmlParams)
        {
            if (!IsFunctionAvailable(stFunction))
                throw new NotSupportedException("The device has no function " + stFunction);
            XmlElement con = xmlParams.DocumentElement;
            XmlElement slot = (XmlElement)con.SelectSingleNode("Slot");
            var connector = new DeviceConnector(int.Parse(con.GetAttribute("moduleType")),
                con.GetAttribute("role") == "child" ? ConnectorRole.Child : ConnectorRole.Parent,
                int.Parse(con.GetAttribute("connectorId")), con.GetAttribute("interface"),
                slot == null ? 0 : int.Parse(slot.GetAttribute("count")));
            IMetaObject toModify = SystemInstances.ObjectMgr.GetObjectToModify(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
            _connectors = _connectors.Concat(new[] { connector }).ToArray();
            SystemInstances.ObjectMgr.SetObject(toModify, true, null);
            var module = (XmlElement)slot?.SelectSingleNode("DefaultModule/DeviceIdentification");
            var moduleId = module == null ? null : new DeviceIdentification(int.Parse(module.GetAttribute("deviceType")), module.GetAttribute("deviceId"), module.GetAttribute("version"));
            XElement description = moduleId == null ? null : DeviceRepository.Instance?.GetDescription(moduleId);
            if (description != null)
            {
                var device = new DeviceObject(moduleId.Type, moduleId.Id, moduleId.Version);
                string stName = ((string)description.Element("DeviceInfo")?.Attribute("Name") ?? "Module").Replace(' ', '_');
                string stUnique = stName;
                for (int i = 1; MetaObject.SubObjectGuids.Any(g => SystemInstances.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, g).Name == stUnique); i++)
                    stUnique = stName + "_" + i;
                SystemInstances.ObjectMgr.AddObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, Guid.NewGuid(), device, stUnique, -1);
            }
            return new XmlDocument();
        }
}
}
