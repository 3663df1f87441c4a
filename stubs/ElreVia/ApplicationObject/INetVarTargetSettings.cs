// Stand-in for the host platform: the network-variable settings of an application's target.
namespace _3S.ElreVia.ApplicationObject
{
    public interface INetVarTargetSettings
    {
    }
}
