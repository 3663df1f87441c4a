// Stand-in for the host platform: a connector of a device (how devices plug into each other).
namespace _3S.ElreVia.DeviceObject
{
    public interface IConnector
    {
        /// <summary>The name of the connector's interface, e.g. "Common.PCI".</summary>
        string Interface { get; }
    }
}
