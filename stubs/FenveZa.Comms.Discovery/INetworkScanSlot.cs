// Stand-in for the maker's network discovery library: a slot of a drive that a network scan found.
namespace FenveZa.Comms.Discovery
{
    public interface INetworkScanSlot
    {
        SlotType SlotType { get; }

        /// <summary>The module in the slot; null: the slot is empty.</summary>
        INetworkScanOptionModule OptionModule { get; }
    }
}
