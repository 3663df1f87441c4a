// Stand-in for the host platform: a device that can be simulated; the identification without simulation is its own.
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject5 : IDeviceObject3
    {
        IDeviceIdentification DeviceIdentificationNoSimulation { get; }
    }
}
