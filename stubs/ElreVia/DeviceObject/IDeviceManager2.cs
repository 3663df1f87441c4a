// Stand-in for the host platform: one version of the DeviceManager interface.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceManager2 : IDeviceManager
    {
        IDeviceManagerInfo CreateInfo(IObject obj);

        IDeviceManagerInfo CreateInfo(int nProjectHandle, Guid objectGuid);

        /// <summary>The devices plugged into the parent connector.</summary>
        IList<IDeviceManagerInfo> GetChildDevices(IConnector connector);
    }
}
