// Stand-in for the host platform: the modules a connector's adapter holds.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderModuleList
    {
    }
}
