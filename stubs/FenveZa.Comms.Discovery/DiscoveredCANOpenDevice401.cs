// Stand-in for the maker's network discovery library: a CANopen device of profile 401 (I/O
// modules), with the ids of the modules fitted to it.
using System.Collections.Generic;
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public class DiscoveredCANOpenDevice401 : DiscoveredCANOpenDevice
    {
        public DiscoveredCANOpenDevice401(Protocol protocol, CommsAddress address, IEnumerable<uint> moduleList) : base(protocol, address)
        {
            ModuleList = new List<uint>(moduleList).AsReadOnly();
        }

        public IEnumerable<uint> ModuleList { get; }
    }
}
