// Stand-in for the host platform: one version of the DriverInfo interface.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDriverInfo2 : IDriverInfo
    {
        /// <summary>The application that runs the device's IO; Guid.Empty when there is none.</summary>
        Guid IoApplication { get; }
    }
}
