// Stand-in for the maker's network discovery library: a CANopen device that a network scan found.
namespace FenveZa.Comms.Discovery
{
    public interface INetworkScanCanOpenDevice : INetworkScanDevice
    {
        DiscoveredCANOpenDevice CommsDiscoveredCANOpenDevice { get; }
    }
}
