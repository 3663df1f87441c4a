// Stand-in for the host platform: how a device's IO is driven.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDriverInfo
    {
        IRequiredLibsList RequiredLibs { get; }
    }
}
