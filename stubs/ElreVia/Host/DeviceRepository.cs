// Stand-in for the host platform: the device repository. The descriptions installed with the
// program come from the plain file "DeviceDescriptions.xml" beside it, one element a description:
// <Device Type="4096" Id="1060 0001" Version="1.0.0.0" Name="…" Vendor="…"> with <Category>
// numbers, <Connector Interface="…" Additional="…;…" ModuleType="…"/> (with the <Parameter> elements of
// its host parameters, as in the installed form) and the vendor's own XML block in <Custom>.
// Descriptions installed later (Install) are kept in memory, in the stand-in's own plain form (see
// DeviceDescriptionBuilder), by the identification of their device and of each of their modules; a
// device added to a project takes its connectors and parameters from them. In both forms a device's
// <FunctionalChild>{type guid}</FunctionalChild> elements name the object types it has as functional
// children (its PLC logic); in the installed form its DeviceInfo element may hold the vendor's block
// in <Custom>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6A1C2E3F-4B5D-4E6F-8A7B-9C0D1E2F3A4B}")]
    [SystemInterface("_3S.ElreVia.DeviceObject.IDeviceRepository")]
    public class DeviceRepository : IDeviceRepository5
    {
        public const string FileName = "DeviceDescriptions.xml";
        private IDeviceDescription[] _devices = new IDeviceDescription[0];

        public DeviceRepository()
        {
            string path = Path.Combine(ComponentManager.Singleton?.RootFolder ?? string.Empty, FileName);
            if (File.Exists(path))
                _devices = XDocument.Load(path).Root.Elements("Device").Select(d => (IDeviceDescription)new Description(d)).ToArray();
        }

        public IDeviceDescription[] GetAllDevices() => (IDeviceDescription[])_devices.Clone();

        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => new DeviceIdentification(nType, stId, stVersion);

        /// <summary>The installed description of the identification (type, id and version); null when there is none.</summary>
        public IDeviceDescription GetDevice(IDeviceIdentification deviceId) => _devices.FirstOrDefault(d =>
            d.DeviceIdentification.Type == deviceId.Type && d.DeviceIdentification.Id == deviceId.Id && d.DeviceIdentification.Version == deviceId.Version);

        /// <summary>One source: the folder of the program, where DeviceDescriptions.xml lies.</summary>
        public IRepositorySource[] Sources => new IRepositorySource[] { new Source("System", ComponentManager.Singleton?.RootFolder ?? string.Empty) };

        private sealed class Source : IRepositorySource
        {
            public Source(string stName, string stLocation)
            {
                Name = stName;
                LocationUrl = stLocation;
            }

            public string Name { get; }

            public string LocationUrl { get; }
        }

        private sealed class Description : IDeviceDescription9, IDeviceInfo4
        {
            public Description(XElement e)
            {
                DeviceIdentification = new DeviceIdentification((int)e.Attribute("Type"), (string)e.Attribute("Id"), (string)e.Attribute("Version") ?? string.Empty);
                Name = (string)e.Attribute("Name") ?? string.Empty;
                DefaultInstanceName = (string)e.Attribute("DefaultInstanceName") ?? Name;
                _description = (string)e.Attribute("Description") ?? Name;
                Vendor = (string)e.Attribute("Vendor") ?? string.Empty;
                Categories = e.Elements("Category").Select(c => (int)c).ToArray();
                Custom = string.Concat(e.Element("Custom")?.Elements().Select(c => c.ToString()) ?? Enumerable.Empty<string>());
                Connectors = new ConnectorCollection(e.Elements("Connector").Select(c => new Connector(c)));
                FunctionalChildren = e.Elements("FunctionalChild").Select(f => new Guid(f.Value)).ToArray();
            }

            public Guid[] FunctionalChildren { get; }

            public IDeviceIdentification DeviceIdentification { get; }

            public IDeviceInfo DeviceInfo => this;

            public IConnectorCollection Connectors { get; }

            public string Custom { get; }

            public int[] Categories { get; }

            public string Name { get; }

            public string DefaultInstanceName { get; }

            public string Vendor { get; }

            string IDeviceInfo.Description => _description;

            private readonly string _description;

            public System.Drawing.Image Image => null;

            public System.Drawing.Icon Icon => null;

            public IRepositoryFileReferenceCollection AdditionalFiles => new FileReferences(stKey => Instance?.GetFile(DeviceIdentification, stKey));
        }

        private sealed class Connector : IConnector7
        {
            public Connector(XElement e)
            {
                Interface = (string)e.Attribute("Interface");
                AdditionalInterfaces = new ArrayList(((string)e.Attribute("Additional") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                ModuleType = (int?)e.Attribute("ModuleType") ?? 0;
                // One adapter for each slot the connector declares (Slot, with its count).
                Adapters = e.Elements("Slot").SelectMany(slot => Enumerable.Range(0, (int?)slot.Attribute("count") ?? 1)).Select(i => (IAdapter)new Adapter(new[] { Guid.Empty })).ToList();
                if (e.Elements("Parameter").Any())
                    HostParameterSet = new DeviceConnector(ModuleType, ConnectorRole, 0, Interface, 0) { _parameters = Parameters(e, null) }.HostParameterSet;
            }

            public string Interface { get; }

            public ArrayList AdditionalInterfaces { get; }

            // A description's connector belongs to no device: nothing is plugged in; it holds the
            // parameters of its description only.
            public int ModuleType { get; }

            public ConnectorRole ConnectorRole => ConnectorRole.Parent;

            public int ConnectorId => 0;

            public IList<IAdapter> Adapters { get; }

            public IParameterSet HostParameterSet { get; }

            public IDeviceObject GetDeviceObject() => null;
        }

        private readonly Dictionary<string, XElement> _installed = new Dictionary<string, XElement>();

        public static DeviceRepository Instance => ComponentManager.Singleton?.TryGetSystemInstance<IDeviceRepository>() as DeviceRepository;

        /// <summary>Installs the description (replacing one of the same identification); returns the
        /// identifications of its device and modules.</summary>
        public IList<IDeviceIdentification> Install(Stream stream)
        {
            XElement root = XElement.Load(stream);
            XElement device = root.Element("Device") ?? throw new FormatException("The device description has no Device.");
            XElement id = device.Element("DeviceIdentification") ?? throw new FormatException("The device has no DeviceIdentification.");
            int nType = (int)id.Attribute("Type");
            string stId = (string)id.Attribute("Id"), stVersion = (string)id.Attribute("Version");
            var installed = new List<IDeviceIdentification> { new DeviceIdentification(nType, stId, stVersion) };
            installed.AddRange(root.Elements("Module").Select(m => new ModuleIdentification(nType, stId, stVersion, (string)m.Attribute("ModuleId"))));
            foreach (IDeviceIdentification identification in installed)
                _installed[Key(identification)] = root;
            // The device is offered with the catalogue's descriptions (GetAllDevices, GetDevice), in their form (its connectors' parameters: their host parameters).
            XElement info = device.Element("DeviceInfo") ?? new XElement("DeviceInfo");
            var entry = new Description(new XElement("Device", id.Attribute("Type"), id.Attribute("Id"), id.Attribute("Version"), info.Attribute("Name"), info.Attribute("Vendor"),
                info.Attribute("Description"), info.Elements("Category"), info.Element("Custom"), device.Elements("FunctionalChild"),
                device.Elements("Connector").Select(c => new XElement("Connector", c.Attributes(), c.Elements("Slot"), c.Elements("Parameter")))));
            _devices = _devices.Where(d => Key(d.DeviceIdentification) != Key(entry.DeviceIdentification)).Concat(new[] { entry }).ToArray();
            DeviceInstalled?.Invoke(this, new DeviceRepositoryEventArgs());
            return installed;
        }

        public IEnumerable<IDeviceIdentification> Devices => _installed.Keys.Select(k => k.Split('|'))
            .Select(k => k[3].Length == 0 ? new DeviceIdentification(int.Parse(k[0]), k[1], k[2]) : new ModuleIdentification(int.Parse(k[0]), k[1], k[2], k[3]));

        /// <summary>The Device or Module element of the identification; null when it is not installed.</summary>
        public XElement GetDescription(IDeviceIdentification identification)
        {
            if (!_installed.TryGetValue(Key(identification), out XElement root))
                return null;
            string stModuleId = (identification as IModuleIdentification)?.ModuleId;
            return stModuleId == null ? root.Element("Device") : root.Elements("Module").FirstOrDefault(m => (string)m.Attribute("ModuleId") == stModuleId);
        }

        public Stream GetFile(IDeviceIdentification identification, string stKey)
        {
            XElement description = GetDescription(identification);
            string stRef = (string)description?.Element("DeviceInfo")?.Elements("File").FirstOrDefault(f => (string)f.Attribute("Key") == stKey)?.Attribute("Ref");
            XElement file = description?.Parent.Element("Files")?.Elements("File").FirstOrDefault(f => (string)f.Attribute("Id") == stRef);
            return file == null ? null : new MemoryStream(Convert.FromBase64String(file.Value));
        }

        /// <summary>The types (Types element) of the installed description of the identification; null when there is none.</summary>
        internal XElement GetTypes(IDeviceIdentification identification) => identification == null ? null : GetDescription(identification)?.Parent.Element("Types");

        /// <summary>The connectors of a new device of the identification, with their parameters'
        /// defaults (an explicit one as ExplicitConnector); none when the identification is not installed.</summary>
        internal DeviceConnector[] CreateConnectors(IDeviceIdentification identification)
        {
            XElement description = GetDescription(identification);
            if (description == null)
                return new DeviceConnector[0];
            XElement types = description.Parent.Element("Types");
            return description.Elements("Connector").Select(c =>
            {
                var connector = ((bool?)c.Attribute("Explicit") ?? false ? new ExplicitConnector((int)c.Attribute("ModuleType"), (ConnectorRole)Enum.Parse(typeof(ConnectorRole), (string)c.Attribute("Role")),
                    (int?)c.Attribute("ConnectorId") ?? 0, (string)c.Attribute("Interface"), (int?)c.Attribute("Slots") ?? 0)
                    : new DeviceConnector((int)c.Attribute("ModuleType"), (ConnectorRole)Enum.Parse(typeof(ConnectorRole), (string)c.Attribute("Role")),
                    (int?)c.Attribute("ConnectorId") ?? 0, (string)c.Attribute("Interface"), (int?)c.Attribute("Slots") ?? 0));
                connector._parameters = Parameters(c, types);
                connector._allowedPages = ((string)c.Attribute("AllowedPages"))?.Split(',') ?? connector._allowedPages;
                connector._additionalInterfaces = ((string)c.Attribute("Additional") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                return connector;
            }).ToArray();
        }

        /// <summary>The parameters of the connector element, with their defaults and I/O channel kinds; a parameter's identifier is its id.</summary>
        private static DeviceParameter[] Parameters(XElement connector, XElement types) => connector.Elements("Parameter")
            .Select(p => DataElement.Create(new DeviceParameter((long)p.Attribute("Id"), (string)p.Attribute("Description")) { _filterFlags = ((string)p.Attribute("FilterFlags"))?.Split(' '), _channelType = (string)p.Attribute("Channel") is string ch ? (ChannelType)Enum.Parse(typeof(ChannelType), ch) : ChannelType.None },
                (string)p.Attribute("Id"), (string)p.Attribute("Name"), (string)p.Attribute("Type"), (string)p.Element("Default"), types))
            .ToArray();

        /// <summary>The descriptions of the source; the stand-in has one source, the program's folder.</summary>
        public IDeviceDescription[] GetAllDevices(IRepositorySource source) => source?.Name == "System" ? GetAllDevices() : new IDeviceDescription[0];

        /// <summary>Uninstalls the description of the identification (type, id and version) from the source.</summary>
        public void RemoveDevice(IDeviceIdentification deviceId, IRepositorySource source)
        {
            if (source?.Name == "System")
            {
                _devices = _devices.Where(d => !(d.DeviceIdentification.Type == deviceId.Type && d.DeviceIdentification.Id == deviceId.Id && d.DeviceIdentification.Version == deviceId.Version)).ToArray();
                DeviceRemoved?.Invoke(this, new DeviceRepositoryEventArgs());
            }
        }

        public event DeviceRepositoryEventHandler DeviceInstalled;

        public event DeviceRepositoryEventHandler DeviceRemoved;

        /// <summary>The stand-in keeps no cache beside its descriptions.</summary>
        public void RebuildDeviceCache()
        {
        }

        /// <summary>The information of the identification's description, of either form; an empty one
        /// (no name, no vendor block) when none is installed.</summary>
        public IDeviceInfo GetDeviceInfo(IDeviceIdentification identification)
        {
            // A module's own information (its Module element), not its device's.
            XElement module = (identification as IModuleIdentification)?.ModuleId != null ? GetDescription(identification)?.Element("DeviceInfo") : null;
            if (module != null)
                return new InstalledInfo(module);
            IDeviceInfo info = identification == null ? null : GetDevice(identification)?.DeviceInfo;
            XElement installed = info == null && identification != null ? GetDescription(identification)?.Element("DeviceInfo") : null;
            return info ?? new InstalledInfo(installed ?? new XElement("DeviceInfo"));
        }

        /// <summary>The type guids of the functional children the identification's description names.</summary>
        public Guid[] GetFunctionalChildren(IDeviceIdentification identification)
        {
            if (identification == null)
                return new Guid[0];
            return (GetDevice(identification) as Description)?.FunctionalChildren
                ?? GetDescription(identification)?.Elements("FunctionalChild").Select(f => new Guid(f.Value)).ToArray() ?? new Guid[0];
        }

        private sealed class InstalledInfo : IDeviceInfo4
        {
            public InstalledInfo(XElement info)
            {
                _info = info;
                Name = (string)info.Attribute("Name") ?? string.Empty;
                Vendor = (string)info.Attribute("Vendor") ?? string.Empty;
                Custom = string.Concat(info.Element("Custom")?.Elements().Select(c => c.ToString()) ?? Enumerable.Empty<string>());
                Categories = info.Elements("Category").Select(c => (int)c).ToArray();
            }

            public string Description => (string)_info.Attribute("Description") ?? string.Empty;

            public System.Drawing.Image Image => null;

            public System.Drawing.Icon Icon => null;

            /// <summary>The files of the installed description the information belongs to.</summary>
            public IRepositoryFileReferenceCollection AdditionalFiles => new FileReferences(stKey =>
            {
                string stRef = (string)_info.Elements("File").FirstOrDefault(f => (string)f.Attribute("Key") == stKey)?.Attribute("Ref");
                XElement file = _info.Parent?.Parent?.Element("Files")?.Elements("File").FirstOrDefault(f => (string)f.Attribute("Id") == stRef);
                return file == null ? null : new MemoryStream(Convert.FromBase64String(file.Value));
            });

            private readonly XElement _info;

            public string Custom { get; }

            public int[] Categories { get; }

            public string Name { get; }

            public string Vendor { get; }

            public string DefaultInstanceName => (string)_info.Attribute("DefaultInstanceName") ?? Name;
        }

        /// <summary>A description's files by key, each opened when asked for.</summary>
        private sealed class FileReferences : IRepositoryFileReferenceCollection
        {
            private readonly Func<string, Stream> _open;

            public FileReferences(Func<string, Stream> open)
            {
                _open = open;
            }

            public IRepositoryFileReference this[string stKey] => _open(stKey) is Stream stream ? new FileReference(stream) : null;

            private sealed class FileReference : IRepositoryFileReference
            {
                private readonly Stream _stream;

                public FileReference(Stream stream)
                {
                    _stream = stream;
                }

                public Stream OpenFileStream() => _stream;
            }
        }

        private static string Key(IDeviceIdentification id) => $"{id.Type}|{id.Id}|{id.Version}|{(id as IModuleIdentification)?.ModuleId}";
    }
}
