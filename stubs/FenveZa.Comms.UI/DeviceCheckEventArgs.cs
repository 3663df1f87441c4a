// Stand-in for the maker's comms UI library: a device the scanner dialog lets its owner check.
using System;
using FenveZa.Comms.Discovery;

namespace FenveZa.Comms.UI
{
    public class DeviceCheckEventArgs : EventArgs
    {
        public DeviceCheckEventArgs(INetworkScanDevice device)
        {
            Device = device;
        }

        public INetworkScanDevice Device { get; }
    }
}
