// Stand-in for the maker's comms server library: the address of a device on a comms link.
using System;
using System.Net;

namespace FenveZa.CommsServer
{
    public class CommsAddress
    {
        /// <summary>The slot of the option module addressed; 0 for the drive itself.</summary>
        public int OptionAddressAsInteger { get; set; }

        /// <summary>The IP address of an Ethernet device; null for other links.</summary>
        public IPAddress IpAddress { get; private set; }

        /// <summary>Whether the address is an IP address.</summary>
        public bool IsIPBased => IpAddress != null;

        /// <summary>The address of the Ethernet device at the IP address ("a.b.c.d").</summary>
        public static CommsAddress CreateIPAddress(string ipAddress) => new CommsAddress { IpAddress = IPAddress.Parse(ipAddress) };

        public CommsAddress()
        {
        }

        /// <summary>The address with the option slot given.</summary>
        public CommsAddress(CommsAddress address, int option)
        {
            IpAddress = address.IpAddress;
            PrimaryAddressAsInteger = address.PrimaryAddressAsInteger;
            OptionAddressAsInteger = option;
        }

        /// <summary>The IP address, or the node of a serial link, as text.</summary>
        public string PrimaryAddressAsString => IpAddress?.ToString() ?? PrimaryAddressAsInteger.ToString();

        /// <summary>The node address of a device on a serial (RTU) link.</summary>
        public int PrimaryAddressAsInteger { get; private set; }

        /// <summary>The address of the Ethernet device at the IP address ("a.b.c.d"), with the option slot.</summary>
        public static CommsAddress CreateIPAddressWithOption(string ipAddress, int option) => new CommsAddress(CreateIPAddress(ipAddress), option);

        public static CommsAddress CreateIPAddressWithOption(IPAddress ipAddress, int option) => CreateIPAddressWithOption(ipAddress.ToString(), option);

        /// <summary>The address with its option slot, as text.</summary>
        public string WholeAddressAsString => ToString();

        /// <summary>The address of the node on a serial link, with the option slot (-1: none, as 0).</summary>
        public static CommsAddress CreateRTUAddress(int node) => new CommsAddress { PrimaryAddressAsInteger = node };

        /// <summary>The address of the node on a serial link, with the option slot (-1: none, as 0).</summary>
        public static CommsAddress CreateRTUAddressWithOption(int node, int option) => new CommsAddress { PrimaryAddressAsInteger = node, OptionAddressAsInteger = option < 0 ? 0 : option };

        public override bool Equals(object obj) => obj is CommsAddress other && Equals(other.IpAddress, IpAddress) && other.PrimaryAddressAsInteger == PrimaryAddressAsInteger && other.OptionAddressAsInteger == OptionAddressAsInteger;

        public override int GetHashCode() => (IpAddress?.GetHashCode() ?? 0) ^ OptionAddressAsInteger;

        /// <summary>The address in its text form: the IP address ("a.b.c.d"), then the option slot after a
        /// dot or in brackets ("a.b.c.d.1", "(a.b.c.d).1", "a.b.c.d(1)"); no slot is the drive itself.
        /// Text that is no such address throws.</summary>
        public static CommsAddress Parse(string address) =>
            TryParse(address, out CommsAddress result) ? result : throw new FormatException("No comms address: " + address);

        public static bool TryParse(string address, out CommsAddress result)
        {
            result = null;
            string[] parts = (address ?? string.Empty).Split(new[] { '.', '(', ')', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if ((parts.Length != 4 && parts.Length != 5) || !IPAddress.TryParse(string.Join(".", parts, 0, 4), out IPAddress ip))
                return false;
            int option = 0;
            if (parts.Length == 5 && !int.TryParse(parts[4], out option))
                return false;
            result = new CommsAddress { IpAddress = ip, OptionAddressAsInteger = option };
            return true;
        }

        public override string ToString() => (IpAddress?.ToString() ?? PrimaryAddressAsInteger.ToString()) + (OptionAddressAsInteger == 0 ? string.Empty : "." + OptionAddressAsInteger);
    }
}
