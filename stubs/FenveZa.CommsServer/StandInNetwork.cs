// Stand-in for the network that the maker's comms server library reaches: the devices on it are
// stand-ins on this machine, listed in a plain XML file (the file that $COMMS_NETWORK names, else
// Network.xml beside the program), read again at each request:
//   <Network>
//     <Device Address="127.0.0.2" Name="Coupler" Kind="CANopen" Product="IO coupler" Profile="401" Modules="1A 2B" />
//     <Device Address="127.0.0.3" Name="Drive" Kind="Drive" ProductId="1" DerivativeId="3" Firmware="01.02.03.04">
//       <Parameter Menu="10" Number="2" Value="1" Type="bool" />   (Slot="0", Type="int" unless given; see StandInDrive)
//       <Option Slot="1" Id="433" Version="FW=V01.05.00" />   (an option module: its address is the drive's with option Slot;
//                                                            it identifies itself so, and its parameters are those of its Slot)
//     </Device>
//   </Network>
// Every device is reached over Ethernet at a loopback address; one at any other address is not there.
// Nothing is sent: a device answers from its entry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace FenveZa.CommsServer
{
    public static class StandInNetwork
    {
        public static string FileName => Environment.GetEnvironmentVariable("COMMS_NETWORK") is string file && file.Length > 0
            ? file : Path.Combine(Path.GetDirectoryName(typeof(StandInNetwork).Assembly.Location), "Network.xml");

        /// <summary>The devices on the network, in the order of the file.</summary>
        public static IList<Device> Devices => Read(FileName);

        private static IList<Device> Read(string file) => File.Exists(file)
            ? XDocument.Load(file).Root.Elements("Device").Select(e => new Device(e)).Where(d => IPAddress.IsLoopback(d.Address.IpAddress)).ToList()
            : new List<Device>();

        /// <summary>The device that answers at the address over the protocol; null: none.</summary>
        public static Device Find(Protocol protocol, CommsAddress address) =>
            Devices.FirstOrDefault(d => Equals(d.Protocol, protocol) && Equals(d.Address, address));

        public sealed class Device
        {
            internal Device(XElement e)
            {
                Address = CommsAddress.CreateIPAddress((string)e.Attribute("Address"));
                Name = (string)e.Attribute("Name") ?? string.Empty;
                Kind = (string)e.Attribute("Kind") ?? string.Empty;
                ProductString = (string)e.Attribute("Product") ?? Name;
                CANopenProfileId = (int?)e.Attribute("Profile") ?? 0;
                Modules = ((string)e.Attribute("Modules") ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(m => uint.Parse(m, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
                ProductId = (int?)e.Attribute("ProductId") ?? 0;
                DerivativeId = (int?)e.Attribute("DerivativeId") ?? 0;
                Firmware = (string)e.Attribute("Firmware") ?? "00.00.00.00";
                Entry = e;
            }

            /// <summary>The device's entry in the file (a drive's parameters: its Parameter elements).</summary>
            public XElement Entry { get; }

            public Protocol Protocol { get; } = Protocol.EthernetProtocol();

            public CommsAddress Address { get; }

            public string Name { get; }

            /// <summary>"Drive", "CANopen", or empty for another node.</summary>
            public string Kind { get; }

            public string ProductString { get; }

            public int CANopenProfileId { get; }

            /// <summary>The ids of the modules fitted (a CANopen device of profile 401).</summary>
            public uint[] Modules { get; }

            public int ProductId { get; }

            public int DerivativeId { get; }

            /// <summary>The entry's option module at the slot (the option address); null: none.</summary>
            public XElement Option(int slot) => slot > 0 ? Entry.Elements("Option").FirstOrDefault(o => (int)o.Attribute("Slot") == slot) : null;

            /// <summary>The firmware version the device reports, "aa.bb.cc.dd".</summary>
            public string Firmware { get; }
        }
    }
}
