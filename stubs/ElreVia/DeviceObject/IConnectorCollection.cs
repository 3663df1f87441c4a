// Stand-in for the host platform: the connectors of a device or device description.
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceObject
{
    public interface IConnectorCollection : IEnumerable<IConnector>
    {
        int Count { get; }

        IConnector this[int nIndex] { get; }
    }
}
