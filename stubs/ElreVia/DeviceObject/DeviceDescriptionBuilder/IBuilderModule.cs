// Stand-in for the host platform: a module device that a connector names.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderModule
    {
    }
}
