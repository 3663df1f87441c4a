// Stand-in for the host platform: a connector of a device that is an object of its own in the project tree.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IExplicitConnector : IObject
    {
        /// <summary>The interface the connector offers (e.g. a PLCopen axis pool).</summary>
        string Interface { get; }
    }
}
