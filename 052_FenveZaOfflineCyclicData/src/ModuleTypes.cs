/*
 * Holds two integer module type identifiers, 42000 and 42001, as mutable static fields.
 */
namespace FenveZa.OfflineCyclicData
{
    internal class ModuleTypes
    {
        public static int RtEthernetDevcies = 42000;
        public static int RtEthernet = 42001;
    }
}
