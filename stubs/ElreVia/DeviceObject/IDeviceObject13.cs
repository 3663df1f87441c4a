// Stand-in for the host platform: one version of the DeviceObject interface (disabled through a parent).
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject13 : IDeviceObject5
    {
        bool InheritedDisable { get; }
    }
}
