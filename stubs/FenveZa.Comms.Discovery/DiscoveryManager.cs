// Stand-in for the maker's network discovery library: holds the one discovery service.
namespace FenveZa.Comms.Discovery
{
    public static class DiscoveryManager
    {
        public static DiscoveryService DiscoveryService { get; } = new DiscoveryService();
    }
}
