// Stand-in for the maker's connection library: the address of a device as the address editor
// shows it: an IP address (with its port), or a node on a serial link on a COM port.
using System.Globalization;
using System.Net;

namespace FenveZa.Connection
{
    public class CommsAddress
    {
        public bool IsIPAddress { get; private set; }

        /// <summary>The IP address ("a.b.c.d"); null for a serial link.</summary>
        public string IPAddress { get; private set; }

        /// <summary>The port after the IP address; 0: none.</summary>
        public int Port { get; private set; }

        public string IPAddressAndPort => Port == 0 ? IPAddress : IPAddress + ":" + Port.ToString(CultureInfo.InvariantCulture);

        /// <summary>The node of a serial link.</summary>
        public long PrimaryAddressAsInteger { get; private set; }

        /// <summary>The option slot (-1: none).</summary>
        public int Option { get; private set; }

        public int ComPort { get; private set; }

        /// <summary>The address as shown: the IP address, or the node.</summary>
        public string Address => IsIPAddress ? IPAddressAndPort : PrimaryAddressAsInteger.ToString(CultureInfo.InvariantCulture);

        /// <summary>"a.b.c.d" or "a.b.c.d:port"; one that is no IP address throws.</summary>
        public static CommsAddress CreateIPAddress(string address)
        {
            string[] parts = address.Split(':');
            return new CommsAddress
            {
                IsIPAddress = true,
                IPAddress = System.Net.IPAddress.Parse(parts[0]).ToString(),
                Port = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0
            };
        }

        public static CommsAddress CreateRTUAddress(long node, int option, int comPort) => new CommsAddress { PrimaryAddressAsInteger = node, Option = option, ComPort = comPort };

        public override string ToString() => Address;
    }
}
