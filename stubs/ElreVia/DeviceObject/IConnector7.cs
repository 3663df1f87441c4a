// Stand-in for the host platform: one version of the Connector interface.
using System.Collections;

namespace _3S.ElreVia.DeviceObject
{
    public interface IConnector7 : IConnector
    {
        /// <summary>Further interface names the connector also offers.</summary>
        ArrayList AdditionalInterfaces { get; }
    }
}
