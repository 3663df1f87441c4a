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

        /// <summary>The address of the Ethernet device at the IP address ("a.b.c.d").</summary>
        public static CommsAddress CreateIPAddress(string ipAddress) => new CommsAddress { IpAddress = IPAddress.Parse(ipAddress) };

        public override bool Equals(object obj) => obj is CommsAddress other && Equals(other.IpAddress, IpAddress) && other.OptionAddressAsInteger == OptionAddressAsInteger;

        public override int GetHashCode() => (IpAddress?.GetHashCode() ?? 0) ^ OptionAddressAsInteger;

        public override string ToString() => IpAddress + (OptionAddressAsInteger == 0 ? string.Empty : "." + OptionAddressAsInteger);
    }
}
