// Stand-in for the host platform: one part of the device description builder.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderAddLogicalDevice
    {
        IBuilderLogicalDevice AddLogicalDevice();
    }
}
