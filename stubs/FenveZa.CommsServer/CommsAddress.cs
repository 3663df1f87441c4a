// Stand-in for the maker's comms server library: the address of a device on a comms link.
using System.Net;

namespace FenveZa.CommsServer
{
    public class CommsAddress
    {
        public CommsAddress()
        {
        }

        /// <summary>The same device's address with another option module slot (0: the drive).</summary>
        public CommsAddress(CommsAddress address, int optionAddress)
        {
            IpAddress = address.IpAddress;
            PrimaryAddressAsInteger = address.PrimaryAddressAsInteger;
            OptionAddressAsInteger = optionAddress;
        }

        /// <summary>The slot of the option module addressed; 0 for the drive itself.</summary>
        public int OptionAddressAsInteger { get; set; }

        /// <summary>The IP address of an Ethernet device; null for other links.</summary>
        public IPAddress IpAddress { get; private set; }

        /// <summary>The address of the Ethernet device at the IP address ("a.b.c.d").</summary>
        public static CommsAddress CreateIPAddress(string ipAddress) => new CommsAddress { IpAddress = IPAddress.Parse(ipAddress) };

        /// <summary>The option module in the slot of the Ethernet device at the IP address.</summary>
        public static CommsAddress CreateIPAddressWithOption(string ipAddress, int optionAddress) =>
            new CommsAddress { IpAddress = IPAddress.Parse(ipAddress), OptionAddressAsInteger = optionAddress };

        /// <summary>The option module in the slot of the serial (RTU) node.</summary>
        public static CommsAddress CreateRTUAddressWithOption(int node, int optionAddress) =>
            new CommsAddress { PrimaryAddressAsInteger = node, OptionAddressAsInteger = optionAddress };

        public bool IsIPBased => IpAddress != null;

        /// <summary>The node of a serial (RTU) device.</summary>
        public int PrimaryAddressAsInteger { get; private set; }

        /// <summary>The whole address as text (as ToString).</summary>
        public string WholeAddressAsString => ToString();

        public override bool Equals(object obj) => obj is CommsAddress other && Equals(other.IpAddress, IpAddress) && other.PrimaryAddressAsInteger == PrimaryAddressAsInteger && other.OptionAddressAsInteger == OptionAddressAsInteger;

        public override int GetHashCode() => (IpAddress?.GetHashCode() ?? 0) ^ OptionAddressAsInteger;

        public override string ToString() => (IsIPBased ? IpAddress.ToString() : PrimaryAddressAsInteger.ToString()) + (OptionAddressAsInteger == 0 ? string.Empty : "." + OptionAddressAsInteger);
    }
}
