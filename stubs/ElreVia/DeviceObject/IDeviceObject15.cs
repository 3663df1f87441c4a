// Stand-in for the host platform: one version of the DeviceObject interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject15 : IDeviceObject10
    {
    }
}
