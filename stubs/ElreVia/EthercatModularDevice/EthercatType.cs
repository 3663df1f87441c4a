// Stand-in for the host platform: the data types of EtherCAT objects.
namespace _3S.ElreVia.EthercatModularDevice
{
    public enum EthercatType
    {
        Bool,
        Integer8,
        Integer16,
        Integer32,
        UNSIGNED8,
        UNSIGNED16,
        UNSIGNED32,
        Real32,
        Octet,
        BINARY,
    }
}
