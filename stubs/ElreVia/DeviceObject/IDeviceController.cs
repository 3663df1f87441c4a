// Stand-in for the host platform: one version of the DeviceController interface.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceController
    {
        /// <summary>The status of a connector's module on the controller; false when it has none.</summary>
        bool GetModuleStatus(int nProjectHandle, Guid objectGuid, int nConnectorId, ref ModuleStatus status);
    }
}
