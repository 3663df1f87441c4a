// Stand-in for the host platform: the network-variable settings of a GVL.
namespace _3S.ElreVia.GVLObject
{
    public interface INetVarProperties
    {
    }
}
