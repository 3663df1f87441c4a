// Stand-in for the host platform: the direction of a process data object.
namespace _3S.ElreVia.EthercatModularDevice
{
    public enum EthercatPDOType
    {
        Inputs,
        Outputs,
    }
}
