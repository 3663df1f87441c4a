// Stand-in for the maker's comms server library: the address of a device on a comms link.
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

        /// <summary>The address of the node on a serial link, with the option slot (-1: none, as 0).</summary>
        public static CommsAddress CreateRTUAddressWithOption(int node, int option) => new CommsAddress { PrimaryAddressAsInteger = node, OptionAddressAsInteger = option < 0 ? 0 : option };

        public override bool Equals(object obj) => obj is CommsAddress other && Equals(other.IpAddress, IpAddress) && other.PrimaryAddressAsInteger == PrimaryAddressAsInteger && other.OptionAddressAsInteger == OptionAddressAsInteger;

        public override int GetHashCode() => (IpAddress?.GetHashCode() ?? 0) ^ OptionAddressAsInteger;

        public override string ToString() => (IpAddress?.ToString() ?? PrimaryAddressAsInteger.ToString()) + (OptionAddressAsInteger == 0 ? string.Empty : "." + OptionAddressAsInteger);
    }
}
