// Stand-in for the host platform: the device repository. It keeps the installed device
// descriptions in memory, in the stand-in's own plain form (see DeviceDescriptionBuilder), by the
// identification of their device and of each of their modules. A device added to a project takes
// its connectors and parameters from the description of its identification.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2BF750E2-F9D6-4985-9592-A00E4B77D6EE}")]
    [SystemInterface("_3S.ElreVia.DeviceObject.IDeviceRepository")]
    public class DeviceRepository : IDeviceRepository
    {
        private readonly Dictionary<string, XElement> _devices = new Dictionary<string, XElement>();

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
                _devices[Key(identification)] = root;
            return installed;
        }

        public IEnumerable<IDeviceIdentification> Devices => _devices.Keys.Select(k => k.Split('|'))
            .Select(k => k[3].Length == 0 ? new DeviceIdentification(int.Parse(k[0]), k[1], k[2]) : new ModuleIdentification(int.Parse(k[0]), k[1], k[2], k[3]));

        /// <summary>The Device or Module element of the identification; null when it is not installed.</summary>
        public XElement GetDescription(IDeviceIdentification identification)
        {
            if (!_devices.TryGetValue(Key(identification), out XElement root))
                return null;
            string stModuleId = (identification as IModuleIdentification)?.ModuleId;
            return stModuleId == null ? root.Element("Device") : root.Elements("Module").First(m => (string)m.Attribute("ModuleId") == stModuleId);
        }

        public Stream GetFile(IDeviceIdentification identification, string stKey)
        {
            XElement description = GetDescription(identification);
            string stRef = (string)description?.Element("DeviceInfo")?.Elements("File").FirstOrDefault(f => (string)f.Attribute("Key") == stKey)?.Attribute("Ref");
            XElement file = description?.Parent.Element("Files")?.Elements("File").FirstOrDefault(f => (string)f.Attribute("Id") == stRef);
            return file == null ? null : new MemoryStream(Convert.FromBase64String(file.Value));
        }

        /// <summary>The connectors of a new device of the identification, with their parameters'
        /// defaults; none when the identification is not installed.</summary>
        internal DeviceConnector[] CreateConnectors(IDeviceIdentification identification)
        {
            XElement description = GetDescription(identification);
            if (description == null)
                return new DeviceConnector[0];
            XElement types = description.Parent.Element("Types");
            return description.Elements("Connector").Select(c =>
            {
                var connector = new DeviceConnector((int)c.Attribute("ModuleType"), (ConnectorRole)Enum.Parse(typeof(ConnectorRole), (string)c.Attribute("Role")),
                    (int?)c.Attribute("ConnectorId") ?? 0, (string)c.Attribute("Interface"), (int?)c.Attribute("Slots") ?? 0);
                connector._parameters = c.Elements("Parameter")
                    .Select(p => DataElement.Create(new DeviceParameter((long)p.Attribute("Id"), (string)p.Attribute("Description")), (string)p.Attribute("Name"), (string)p.Attribute("Name"), (string)p.Attribute("Type"), (string)p.Element("Default"), types))
                    .ToArray();
                return connector;
            }).ToArray();
        }

        private static string Key(IDeviceIdentification id) => $"{id.Type}|{id.Id}|{id.Version}|{(id as IModuleIdentification)?.ModuleId}";
    }
}
