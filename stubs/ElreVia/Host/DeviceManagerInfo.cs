// Stand-in for the host platform: the device manager's view of one device.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class DeviceManagerInfo : IDeviceManagerInfo
    {
        public DeviceManagerInfo(IObject obj)
        {
            Object = obj;
        }

        public IObject Object { get; }

        public Guid ObjectGuid => Object.MetaObject?.ObjectGuid ?? Guid.Empty;

        public IList<IConnector> FindConnectors(int nModuleType) => Connectors.Where(c => c.ModuleType == nModuleType).ToList();

        public IList<IConnector> FindConnectors(int nModuleType, ConnectorRole role) => Connectors.Where(c => c.ModuleType == nModuleType && c.ConnectorRole == role).ToList();

        public bool IsDevice => !((Object as IDeviceObject)?.DeviceIdentification is _3S.ElreVia.Core.Device.IModuleIdentification);

        public int ProjectHandle => Object.MetaObject?.ProjectHandle ?? -1;

        private IEnumerable<IConnector> Connectors => (IEnumerable<IConnector>)(Object as IDeviceObject)?.Connectors ?? new List<IConnector>();
    }
}
