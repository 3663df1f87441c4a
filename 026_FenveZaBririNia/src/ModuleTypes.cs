/*
 * Integer device type codes; the startup parameter editor factories compare RTMoEHosts against a
 * device's identification type.
 */
namespace FenveZa.BririNia
{
    class ModuleTypes
    {
        internal static int RtEthernetDevices = 42000;
        internal static int RtEthernet = 42001;
        internal static int RTMoEHosts = 42002;
        internal static int RTMoECouplers = 42003;
        internal static int RTMoESlices = 42007;
    }
}
