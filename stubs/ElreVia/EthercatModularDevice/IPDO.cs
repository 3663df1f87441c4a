// Stand-in for the host platform: a process data object and its entries.
using System.Collections.Generic;

namespace _3S.ElreVia.EthercatModularDevice
{
    public interface IPDO : IDictionaryObject
    {
        List<IDictionaryObject> Entries { get; }

        EthercatPDOType IOType { get; }
    }
}
