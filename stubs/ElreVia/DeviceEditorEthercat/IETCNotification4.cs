// Stand-in for the host platform: one version of the ETCNotification interface.
using System.Collections.Generic;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditorEthercat
{
    public interface IETCNotification4 : IETCNotification
    {
        /// <summary>The process data of the slave as the EtherCAT configurator maps it.</summary>
        IEnumerable<IECATPdoItem> GetSlaveProcessData(IDeviceObject slave);
    }
}
