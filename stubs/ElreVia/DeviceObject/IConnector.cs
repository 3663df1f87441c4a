// Stand-in for the host platform: a connector of a device (how devices plug into each other).
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceObject
{
    public interface IConnector
    {
        /// <summary>The name of the connector's interface, e.g. "Common.PCI".</summary>
        string Interface { get; }

        /// <summary>The kind of connector, a number that the device descriptions and editors agree on.</summary>
        int ModuleType { get; }

        ConnectorRole ConnectorRole { get; }

        /// <summary>The connector's number within its device.</summary>
        int ConnectorId { get; }

        /// <summary>What is plugged into the connector: for a parent connector the child devices, for a child connector its parent device.</summary>
        IList<IAdapter> Adapters { get; }

        /// <summary>The parameters that the connector's device holds for this connector.</summary>
        IParameterSet HostParameterSet { get; }

        IDeviceObject GetDeviceObject();
    }
}
