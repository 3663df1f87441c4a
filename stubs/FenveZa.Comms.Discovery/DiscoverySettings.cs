// Stand-in for the maker's network discovery library: what a network scan searches, the range of
// IP addresses, kept as XML: <DiscoverySettings StartAddress="…" EndAddress="…" />.
using System;
using System.Net;
using System.Xml.Linq;

namespace FenveZa.Comms.Discovery
{
    public class DiscoverySettings
    {
        /// <summary>The first address searched.</summary>
        public string StartAddress { get; set; } = "127.0.0.1";

        /// <summary>The last address searched.</summary>
        public string EndAddress { get; set; } = "127.0.0.254";

        /// <summary>The settings of the element over the defaults (null: the defaults).</summary>
        public static DiscoverySettings LoadDefaults(XElement settings) => settings == null ? new DiscoverySettings() : LoadFromXml(settings);

        /// <summary>The settings kept in the element; an address that is no IP address throws.</summary>
        public static DiscoverySettings LoadFromXml(XElement settings)
        {
            var loaded = new DiscoverySettings();
            loaded.StartAddress = IPAddress.Parse((string)settings.Attribute("StartAddress") ?? loaded.StartAddress).ToString();
            loaded.EndAddress = IPAddress.Parse((string)settings.Attribute("EndAddress") ?? loaded.EndAddress).ToString();
            return loaded;
        }

        public XElement SaveToXml() => new XElement("DiscoverySettings", new XAttribute("StartAddress", StartAddress), new XAttribute("EndAddress", EndAddress));

        /// <summary>Whether the address lies in the range searched.</summary>
        public bool Covers(IPAddress address) => Compare(address, IPAddress.Parse(StartAddress)) >= 0 && Compare(address, IPAddress.Parse(EndAddress)) <= 0;

        private static int Compare(IPAddress a, IPAddress b)
        {
            byte[] x = a.GetAddressBytes(), y = b.GetAddressBytes();
            for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
                if (x[i] != y[i])
                    return x[i].CompareTo(y[i]);
            return x.Length.CompareTo(y.Length);
        }
    }
}
