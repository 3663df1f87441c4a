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
    public class DeviceObject : PlainObject, IDeviceObject15, IGenericInterfaceExtensionProvider, IIoProvider, ILogicalDevice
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

        [DefaultSerialization("Exclude")]
        private bool _bExclude;

        public bool Exclude => _bExclude;

        /// <summary>The stand-in's devices are no logical devices: no mappings.</summary>
        public IMappedDevice[] MappedDevices => null;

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

        /// <summary>The device becomes one of this identification (Update Device; then UpdateConnectors).</summary>
        internal void SetIdentification(Core.Device.IDeviceIdentification identification)
        {
            _nDeviceType = identification.Type;
            _stDeviceId = identification.Id;
            _stDeviceVersion = identification.Version;
        }

        /// <summary>Update Device: the device takes the connectors of its (new) installed description, if there is one; each
        /// shares the values of the old connector of its id as the plug-ins' update factories that match it decide
        /// (a parameter takes the new description's value unless one of them keeps the old value).</summary>
        internal void UpdateConnectors()
        {
            DeviceConnector[] fresh = DeviceRepository.Instance?.CreateConnectors(DeviceIdentification);
            if (fresh == null || fresh.Length == 0)
                return;
            DeviceConnector[] old = _connectors;
            _connectors = fresh;
            var factories = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IUpdateDeviceParametersFactory).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance(g) as IUpdateDeviceParametersFactory).Where(f => f != null).ToList();
            foreach (DeviceConnector connector in Connectors)
            {
                DeviceConnector previous = old.FirstOrDefault(c => c.ConnectorId == connector.ConnectorId);
                var matching = factories.Where(f => f.GetMatch(this, connector)).ToList();
                matching.ForEach(f => f.StartUpdateParameters(this, connector));
                IParameterSet set = connector.HostParameterSet;
                foreach (IParameter parameter in set.Cast<IParameter>().ToList())
                {
                    IParameter before = previous?.HostParameterSet.GetParameter(parameter.Id);
                    if (before == null ? !matching.All(f => f.AddParameter(set, parameter)) : false)
                        set.RemoveParameter(parameter.Id);
                    else if (before != null && !matching.All(f => f.MergeParameter(set, before, parameter)))
                        parameter.Value = before.Value;
                }
                matching.ForEach(f => f.EndUpdateParameters(this, connector));
            }
        }

        /// <summary>The device has no connectors (a slot whose module is unplugged).</summary>
        internal void RemoveConnectors() => _connectors = new DeviceConnector[0];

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

        public ICommunicationSettings CommunicationSettings
        {
            get
            {
                _communicationSettings.Device = this;
                return _communicationSettings;
            }
        }

        private readonly CommunicationSettings _communicationSettings = new CommunicationSettings();

        /// <summary>As the device's description says (its attribute AllowsDirectCommunication).</summary>
        public bool AllowsDirectCommunication => (bool?)DeviceRepository.Instance?.GetDescription(DeviceIdentification)?.Attribute("AllowsDirectCommunication") ?? false;

        /// <summary>The application below the device runs its IO; the libraries it requires are its description's.</summary>
        public IDriverInfo DriverInfo => new DriverInfo(MetaObject?.SubObjectGuids.FirstOrDefault(g =>
            SystemInstances.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, g).Object is ApplicationObject) ?? Guid.Empty,
            DeviceRepository.Instance?.GetDescription(DeviceIdentification)?.Elements("RequiredLib").Select(l => new RequiredLib(
                (string)l.Attribute("Name"), (string)l.Attribute("Version"), (string)l.Attribute("Vendor"), (string)l.Attribute("Placeholder"))));

        public IIoModuleIterator CreateModuleIterator() => new IoModuleIterator(new IoModuleReference(this));

        /// <summary>As the top of the IO tree, a device provides through its connectors: its child
        /// connector's application and place, its parent connectors below it, its own type.</summary>
        private IIoProvider ChildConnector => (IIoProvider)Connectors.OfType<DeviceConnector>().FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child);

        IMetaObject IIoProvider.GetApplication() => ChildConnector?.GetApplication();

        void IIoProvider.GetModuleAddress(out uint uiModuleType, out uint uiInstance)
        {
            uiModuleType = (uint)_nDeviceType;
            uiInstance = 0;
            ChildConnector?.GetModuleAddress(out uiModuleType, out uiInstance);
        }

        IIoProvider IIoProvider.Parent => ChildConnector?.Parent;

        IIoProvider[] IIoProvider.Children => Connectors.OfType<DeviceConnector>().Where(c => c.ConnectorRole == ConnectorRole.Parent).Cast<IIoProvider>().ToArray();

        IParameterSet IIoProvider.ParameterSet => ChildConnector?.ParameterSet;

        int IIoProvider.TypeId => _nDeviceType;

        IMetaObject IIoProvider.GetMetaObject() => MetaObject;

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
