// Stand-in for the host platform: the repository of installed device descriptions. They come from
// the plain file "DeviceDescriptions.xml" beside the program, one element a description:
// <Device Type="4096" Id="1060 0001" Version="1.0.0.0" Name="…" Vendor="…"> with <Category>
// numbers, <Connector Interface="…" Additional="…;…"/> and the vendor's own XML block in <Custom>.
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
    public class DeviceRepository : IDeviceRepository
    {
        public const string FileName = "DeviceDescriptions.xml";
        private readonly IDeviceDescription[] _devices = new IDeviceDescription[0];

        public DeviceRepository()
        {
            string path = Path.Combine(ComponentManager.Singleton?.RootFolder ?? string.Empty, FileName);
            if (File.Exists(path))
                _devices = XDocument.Load(path).Root.Elements("Device").Select(d => (IDeviceDescription)new Description(d)).ToArray();
        }

        public IDeviceDescription[] GetAllDevices() => (IDeviceDescription[])_devices.Clone();

        private sealed class Description : IDeviceDescription, IDeviceInfo
        {
            public Description(XElement e)
            {
                DeviceIdentification = new DeviceIdentification((int)e.Attribute("Type"), (string)e.Attribute("Id"), (string)e.Attribute("Version") ?? string.Empty);
                Name = (string)e.Attribute("Name") ?? string.Empty;
                Vendor = (string)e.Attribute("Vendor") ?? string.Empty;
                Categories = e.Elements("Category").Select(c => (int)c).ToArray();
                Custom = string.Concat(e.Element("Custom")?.Elements().Select(c => c.ToString()) ?? Enumerable.Empty<string>());
                Connectors = new ConnectorCollection(e.Elements("Connector").Select(c => new Connector(c)));
            }

            public IDeviceIdentification DeviceIdentification { get; }

            public IDeviceInfo DeviceInfo => this;

            public IConnectorCollection Connectors { get; }

            public string Custom { get; }

            public int[] Categories { get; }

            public string Name { get; }

            public string Vendor { get; }
        }

        private sealed class ConnectorCollection : ArrayList, IConnectorCollection
        {
            public ConnectorCollection(IEnumerable<Connector> connectors) : base(connectors.ToList())
            {
            }
        }

        private sealed class Connector : IConnector7
        {
            public Connector(XElement e)
            {
                Interface = (string)e.Attribute("Interface");
                AdditionalInterfaces = new ArrayList(((string)e.Attribute("Additional") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }

            public string Interface { get; }

            public ArrayList AdditionalInterfaces { get; }
        }
    }
}
