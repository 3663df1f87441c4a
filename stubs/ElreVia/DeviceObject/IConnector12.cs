// Stand-in for the host platform: one version of the Connector interface.
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceObject
{
    public interface IConnector12 : IConnector7
    {
        /// <summary>The names of the device editor pages the connector's description allows.</summary>
        IList<string> AllowedPages { get; }
    }
}
