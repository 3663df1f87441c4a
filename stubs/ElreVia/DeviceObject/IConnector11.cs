// Stand-in for the host platform: one version of the Connector interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IConnector11 : IConnector6, IConnector7
    {
        /// <summary>The connector's IO is mapped even when no variable uses it.</summary>
        bool AlwaysMapping { get; set; }

        AlwaysMappingMode AlwaysMappingMode { get; set; }
    }
}
