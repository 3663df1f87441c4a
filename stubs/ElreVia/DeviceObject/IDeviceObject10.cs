// Stand-in for the host platform: one version of the DeviceObject interface (the one 047's option
// module wizard creates devices as).
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject10 : IDeviceObject5
    {
        IDriverInfo DriverInfo { get; }
    }
}
