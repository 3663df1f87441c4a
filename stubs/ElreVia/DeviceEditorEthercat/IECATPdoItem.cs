// Stand-in for the host platform: one process data object of an EtherCAT slave.
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceEditorEthercat
{
    public interface IECATPdoItem
    {
        ECATPdoType PdoType { get; }

        uint Index { get; }

        IEnumerable<IECATPdoItemEntry> MappedItems { get; }
    }
}
