// Stand-in for the maker's network discovery library: a drive that a network scan found.
namespace FenveZa.Comms.Discovery
{
    public interface INetworkScanDrive : INetworkScanDevice
    {
    }
}
