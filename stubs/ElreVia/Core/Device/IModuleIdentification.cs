// Stand-in for the host platform: the identification of a module of a device description.
namespace _3S.ElreVia.Core.Device
{
    public interface IModuleIdentification : IDeviceIdentification
    {
        string ModuleId { get; }
    }
}
