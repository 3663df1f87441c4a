// Stand-in for the maker's network discovery library: a device that a network scan found, as the
// scanner's list shows it (name, status text, selection).
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public interface INetworkScanDevice
    {
        CommsAddress Address { get; }

        /// <summary>The node as the discovery found it (its protocol).</summary>
        DiscoveredNode CommsDiscoveredNode { get; }

        string DeviceName { get; set; }

        /// <summary>The versions of the device's parts, "key=value;…" (as the identify request's version summary).</summary>
        string VersionSummaryString { get; }

        string StatusText { get; set; }

        bool IsSelected { get; set; }
    }
}
