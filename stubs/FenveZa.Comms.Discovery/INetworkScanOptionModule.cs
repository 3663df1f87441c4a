// Stand-in for the maker's network discovery library: an option module that a network scan found
// in a drive's slot.
namespace FenveZa.Comms.Discovery
{
    public interface INetworkScanOptionModule : INetworkScanDevice
    {
        int OptionId { get; }

        int SlotId { get; }
    }
}
