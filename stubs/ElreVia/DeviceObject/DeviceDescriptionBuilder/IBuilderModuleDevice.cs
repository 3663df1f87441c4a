// Stand-in for the host platform: a module of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderModuleDevice : IBuilderDeviceModuleElements
    {
    }
}
