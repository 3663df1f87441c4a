// Stand-in for the host platform: gives the process data of EtherCAT slaves that another plug-in
// configures.
using System.Collections.Generic;
using _3S.ElreVia.DeviceEditorEthercat;

namespace _3S.ElreVia.DeviceObject
{
    public interface IEtherCATProcessDataProvider
    {
        bool IsEtherCATSlave(IDeviceObject device);

        IEnumerable<IECATPdoItem> GetEtherCATProcessData(IDeviceObject device);
    }
}
