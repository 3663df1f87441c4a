// Stand-in for the host platform: the process data and start-up objects of a modular EtherCAT device.
using System.Collections.Generic;

namespace _3S.ElreVia.EthercatModularDevice
{
    public interface IModularDeviceProfile
    {
        List<IPDO> PDOList { get; }

        /// <summary>The objects written to the device at start-up.</summary>
        List<ISDO> SDOList { get; }
    }
}
