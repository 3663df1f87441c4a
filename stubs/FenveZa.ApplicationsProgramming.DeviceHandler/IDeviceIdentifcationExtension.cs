// Stand-in for the maker's device-handler library: the host's device types of the masters and
// adapters a project builder adds (the type numbers of their device descriptions). The Ethernet
// adapter's and the Modbus TCP master's are the ones parts 019 and 033 name; the EtherCAT master's
// and the EtherNet/IP scanner's are the stand-in's (bin/DeviceDescriptions.xml).
namespace FenveZa.ApplicationsProgramming.DeviceHandler
{
    public static class IDeviceIdentifcationExtension
    {
        public enum DeviceType
        {
            MasterEtherCAT = 64,
            MasterModbus = 88,
            MasterAdapterEthernet = 110,
            MasterCIP = 115,
        }
    }
}
