// Stand-in for the host platform: how a device's IO is driven: by the application below the device;
// the libraries the device requires.
using System;
using System.Collections.Generic;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class DriverInfo : IDriverInfo5
    {
        public DriverInfo(Guid ioApplication, IEnumerable<IRequiredLib4> requiredLibs = null)
        {
            IoApplication = ioApplication;
            ((RequiredLibsList)RequiredLibs).AddRange(requiredLibs ?? new IRequiredLib4[0]);
        }

        public Guid IoApplication { get; }

        public IRequiredLibsList RequiredLibs { get; } = new RequiredLibsList();
    }
}
