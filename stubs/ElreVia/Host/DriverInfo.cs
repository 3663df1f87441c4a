// Stand-in for the host platform: how a device's IO is driven: by the application below the device.
using System;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class DriverInfo : IDriverInfo2
    {
        public DriverInfo(Guid ioApplication)
        {
            IoApplication = ioApplication;
        }

        public Guid IoApplication { get; }

        public IRequiredLibsList RequiredLibs { get; } = new RequiredLibsList();
    }
}
