// Stand-in for the host platform: one object of an EtherCAT object dictionary.
namespace _3S.ElreVia.EthercatModularDevice
{
    public interface IDictionaryObject
    {
        uint Index { get; }

        ushort SubIndex { get; }

        EthercatType Type { get; }

        uint BitSize { get; }

        string Name { get; }
    }
}
