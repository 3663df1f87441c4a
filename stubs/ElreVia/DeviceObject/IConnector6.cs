// Stand-in for the host platform: one version of the Connector interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IConnector6 : IConnector5
    {
    }
}
