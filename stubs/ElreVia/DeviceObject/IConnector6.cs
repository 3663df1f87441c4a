// Stand-in for the host platform: one version of the Connector interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IConnector6 : IConnector5
    {
        /// <summary>Whether the connector's channels are always mapped.</summary>
        bool AlwaysMapping { get; }
    }
}
