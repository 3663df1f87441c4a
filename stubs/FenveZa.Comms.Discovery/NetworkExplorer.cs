// Stand-in for the maker's network discovery library: explores one address of the network (the
// network stand-in, FenveZa.CommsServer's StandInNetwork).
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public class NetworkExplorer : System.IDisposable
    {
        /// <summary>Asks the Ethernet device at the IP address to identify itself (its display flashes); an address where no drive answers throws.</summary>
        public void NodeIdentifyRequest(System.Net.IPAddress address)
        {
            StandInDrive drive = StandInDrive.Find(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress(address.ToString()));
            if (drive == null)
                throw new System.ArgumentException("No drive answers at " + address, nameof(address));
            lock (drive)
                drive.Winks++;
        }

        public void Dispose()
        {
        }

        /// <summary>The node at the address, as what it answers to be; null where nothing answers.</summary>
        public DiscoveredNode DiscoverNode(Protocol protocol, CommsAddress address) => Node(StandInNetwork.Find(protocol, address));

        internal static DiscoveredNode Node(StandInNetwork.Device device)
        {
            if (device == null)
                return null;
            if (device.CANopenProfileId == 401)
                return new DiscoveredCANOpenDevice401(device.Protocol, device.Address, device.Modules);
            if (device.Kind == "Drive")
                return new DiscoveredDrive(device.Protocol, device.Address) { DriveName = device.Name, DriveType = device.ProductId, Derivative = device.DerivativeId };
            return device.Kind == "CANopen" ? new DiscoveredCANOpenDevice(device.Protocol, device.Address) : new DiscoveredNode(device.Protocol, device.Address);
        }
    }
}
