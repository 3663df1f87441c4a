// Stand-in for the host platform: a connector that stands in the project tree as an object of its own.
namespace _3S.ElreVia.DeviceObject
{
    public interface IExplicitConnector : IConnector
    {
    }
}
