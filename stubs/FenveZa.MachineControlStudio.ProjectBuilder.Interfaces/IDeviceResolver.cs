// Stand-in for the maker's project-builder contract: pairs a project device with the device found
// online and brings the project in line with it.
using System;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public interface IDeviceResolver
    {
        IDeviceDescription ProjectDeviceDescription { get; }

        Guid ProjectDeviceGuid { get; }

        IDeviceDescription OnlineDeviceDescription { get; }

        ProjectResolutionAction ProjectResolutionAction { get; }

        bool OnlineOfflineMatch { get; }

        bool Resolve();

        bool CanResolve();
    }
}
