// Stand-in for the host platform: the connectors of a device or device description, in order.
using System.Collections.Generic;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class ConnectorCollection : List<IConnector>, IConnectorCollection
    {
        public ConnectorCollection(IEnumerable<IConnector> connectors)
            : base(connectors)
        {
        }
    }
}
