// Stand-in for the host platform: a connector of a device, as the device keeps it: its kind, role,
// interface, slots and host parameters. What is plugged into it follows from the project tree: a
// child connector is plugged into the parent device's parent connector of the same interface; a
// parent connector holds the child devices whose child connector has its interface (several
// parent connectors of one interface share them out by their slots). In the IO tree
// a device's parent connectors hang below its child connector.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{03F2CEFE-7921-4CA1-8CF4-CBAA8D143E3A}")]
    public class DeviceConnector : GenericObject2, IConnector11, IConnector12, IIoProvider2
    {
        [DefaultSerialization("ModuleType")]
        private int _nModuleType;

        [DefaultSerialization("Role")]
        private ConnectorRole _role;

        [DefaultSerialization("ConnectorId")]
        private int _nConnectorId;

        [DefaultSerialization("Interface")]
        private string _stInterface;

        [DefaultSerialization("Slots")]
        private int _nSlots;

        [DefaultSerialization("Parameters")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal DeviceParameter[] _parameters = new DeviceParameter[0];

        [DefaultSerialization("Sections")]
        internal string[] _sections = new string[0];

        [DefaultSerialization("AllowedPages")]
        internal string[] _allowedPages = new string[0];

        [DefaultSerialization("AdditionalInterfaces")]
        internal string[] _additionalInterfaces = new string[0];

        [DefaultSerialization("AlwaysMapping")]
        private bool _bAlwaysMapping;

        [DefaultSerialization("AlwaysMappingMode")]
        private AlwaysMappingMode _alwaysMappingMode;

        public DeviceConnector()
        {
        }

        public DeviceConnector(int nModuleType, ConnectorRole role, int nConnectorId, string stInterface, int nSlots)
        {
            _nModuleType = nModuleType;
            _role = role;
            _nConnectorId = nConnectorId;
            _stInterface = stInterface;
            _nSlots = nSlots;
        }

        /// <summary>The device that has the connector (set by the device).</summary>
        internal DeviceObject Device { get; set; }

        public string Interface => _stInterface;

        public IList<string> AllowedPages => _allowedPages;

        public int ModuleType => _nModuleType;

        public ConnectorRole ConnectorRole => _role;

        public int ConnectorId => _nConnectorId;

        public IParameterSet HostParameterSet
        {
            get
            {
                foreach (DeviceParameter parameter in _parameters)
                    parameter.Connector = this;
                return new ParameterSet(this);
            }
        }

        public IDeviceObject GetDeviceObject() => Device;

        public IList<IAdapter> Adapters
        {
            get
            {
                IMetaObject meta = Device?.MetaObject;
                if (meta == null)
                    return new IAdapter[] { new Adapter(new Guid[0]) };
                if (_role == ConnectorRole.Child)
                {
                    var parent = meta.ParentObjectGuid == Guid.Empty ? null : Read(meta.ProjectHandle, meta.ParentObjectGuid) as DeviceObject;
                    bool plugged = parent != null && parent.Connectors.Any(c => c.ConnectorRole == ConnectorRole.Parent && c.Interface == _stInterface);
                    return new IAdapter[] { new Adapter(new[] { plugged ? meta.ParentObjectGuid : Guid.Empty }) };
                }
                List<Guid> children = Plugged();
                while (children.Count < _nSlots)
                    children.Add(Guid.Empty);
                return new IAdapter[] { new Adapter(children.ToArray()) };
            }
        }

        /// <summary>The devices below the connector's device whose child connector has its interface;
        /// where several parent connectors of the device have that interface, each holds as many as
        /// it has slots, in order (the last one, or one without slots, all that are left).</summary>
        internal List<Guid> Plugged()
        {
            IMetaObject meta = Device?.MetaObject;
            if (meta == null || _role != ConnectorRole.Parent)
                return new List<Guid>();
            List<Guid> devices = meta.SubObjectGuids
                .Where(g => Read(meta.ProjectHandle, g) is DeviceObject child && child.Connectors.Any(c => c.ConnectorRole == ConnectorRole.Child && c.Interface == _stInterface))
                .ToList();
            List<DeviceConnector> same = Device.Connectors.OfType<DeviceConnector>().Where(c => c._role == ConnectorRole.Parent && c._stInterface == _stInterface).ToList();
            int nSkip = 0;
            foreach (DeviceConnector connector in same)
            {
                int nTake = connector == same.Last() || connector._nSlots <= 0 ? devices.Count : connector._nSlots;
                if (ReferenceEquals(connector, this))
                    return devices.Skip(nSkip).Take(nTake).ToList();
                nSkip += nTake;
            }
            return new List<Guid>();
        }

        internal ParameterSection AddSection(string stPath)
        {
            if (!_sections.Contains(stPath))
                _sections = _sections.Concat(new[] { stPath }).ToArray();
            return new ParameterSection(this, stPath);
        }

        /// <summary>The application below the nearest device (this one or one above it) that has one.</summary>
        public IMetaObject GetApplication()
        {
            for (IMetaObject meta = Device?.MetaObject; meta != null; meta = meta.ParentObjectGuid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid))
            {
                if (!(meta.Object is DeviceObject))
                    continue;
                foreach (Guid child in meta.SubObjectGuids)
                {
                    IMetaObject sub = SystemInstances.ObjectMgr.GetObjectToRead(meta.ProjectHandle, child);
                    if (sub.Object is ApplicationObject)
                        return sub;
                }
            }
            return null;
        }

        /// <summary>The module type is the connector's; the instance counts the connectors of that type
        /// in the project before this one, in the order of the project tree.</summary>
        public void GetModuleAddress(out uint uiModuleType, out uint uiInstance)
        {
            uiModuleType = (uint)_nModuleType;
            uiInstance = 0;
            IMetaObject meta = Device?.MetaObject;
            if (meta == null)
                return;
            uint n = 0;
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(meta.ProjectHandle))
            {
                if (!(Read(meta.ProjectHandle, guid) is DeviceObject device))
                    continue;
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.ModuleType != _nModuleType)
                        continue;
                    if (ReferenceEquals(connector, this))
                    {
                        uiInstance = n;
                        return;
                    }
                    n++;
                }
            }
        }

        public System.Collections.ArrayList AdditionalInterfaces => new System.Collections.ArrayList(_additionalInterfaces ?? new string[0]);

        public bool AlwaysMapping
        {
            get => _bAlwaysMapping;
            set => _bAlwaysMapping = value;
        }

        public AlwaysMappingMode AlwaysMappingMode
        {
            get => _alwaysMappingMode;
            set => _alwaysMappingMode = value;
        }

        /// <summary>The device at the top of the device tree above the connector's device.</summary>
        public IDeviceObject GetHost()
        {
            IMetaObject meta = Device?.MetaObject;
            if (meta == null)
                return Device;
            while (meta.ParentObjectGuid != Guid.Empty && Read(meta.ProjectHandle, meta.ParentObjectGuid) is DeviceObject)
                meta = SystemInstances.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid);
            return (IDeviceObject)meta.Object;
        }

        public IIoModuleIterator CreateModuleIterator() => new IoModuleIterator(new IoModuleReference(this));

        /// <summary>A child connector hangs below the parent connector of the same interface of the
        /// device above; a parent connector below its device's child connector.</summary>
        public IIoProvider Parent
        {
            get
            {
                IMetaObject meta = Device?.MetaObject;
                if (_role != ConnectorRole.Child)
                    return (IIoProvider)Device?.Connectors.FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child);
                if (meta == null || meta.ParentObjectGuid == Guid.Empty || !(Read(meta.ProjectHandle, meta.ParentObjectGuid) is DeviceObject parent))
                    return null;
                return parent.Connectors.OfType<DeviceConnector>().FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Parent && c.Interface == _stInterface && c.Plugged().Contains(meta.ObjectGuid));
            }
        }

        /// <summary>Below a child connector its device's parent connectors; below a parent connector
        /// the child connectors of the same interface of the devices plugged into it.</summary>
        /// <summary>The parameters of the connector.</summary>
        public IParameterSet ParameterSet => HostParameterSet;

        public IMetaObject GetMetaObject() => Device?.MetaObject;

        public int TypeId => _nModuleType;

        public IIoProvider[] Children
        {
            get
            {
                if (Device == null)
                    return new IIoProvider[0];
                if (_role == ConnectorRole.Child)
                    return Device.Connectors.Where(c => c.ConnectorRole == ConnectorRole.Parent).Cast<IIoProvider>().ToArray();
                IMetaObject meta = Device.MetaObject;
                return Plugged().Select(g => (DeviceObject)Read(meta.ProjectHandle, g))
                    .SelectMany(d => d.Connectors.Where(c => c.ConnectorRole == ConnectorRole.Child && c.Interface == _stInterface)).Cast<IIoProvider>().ToArray();
            }
        }

        private static IObject Read(int nProjectHandle, Guid guid) => SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object;
    }
}
