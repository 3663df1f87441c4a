// Stand-in for the host platform: one version of the DeviceObject interface (the device's own types
// and texts). The stand-in's devices do not offer it.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject14 : IDeviceObject13
    {
        ITypeDefinitions TypeDefinitions { get; }

        IStringTable StringTable { get; }
    }
}
