// Stand-in for the maker's network discovery library: a drive that a network scan found.
using System.Collections.Generic;

namespace FenveZa.Comms.Discovery
{
    public interface INetworkScanDrive : INetworkScanDevice
    {
        DiscoveredDrive CommsDiscoveredDrive { get; }

        /// <summary>The option modules found in the drive's slots.</summary>
        IEnumerable<INetworkScanOptionModule> OptionModules { get; }

        IEnumerable<INetworkScanSlot> Slots { get; }

        /// <summary>The option the scan reached the drive through; null: the drive itself.</summary>
        INode EntryOption { get; }
    }
}
