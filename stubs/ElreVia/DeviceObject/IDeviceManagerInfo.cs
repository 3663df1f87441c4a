// Stand-in for the host platform: what the device manager knows of one device of a project.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceManagerInfo
    {
        IObject Object { get; }

        Guid ObjectGuid { get; }

        /// <summary>The device's connectors of the module type.</summary>
        IList<IConnector> FindConnectors(int nModuleType);

        IList<IConnector> FindConnectors(int nModuleType, ConnectorRole role);

        /// <summary>False for a module of a device (a device description's module), true for a device.</summary>
        bool IsDevice { get; }

        int ProjectHandle { get; }
    }
}
