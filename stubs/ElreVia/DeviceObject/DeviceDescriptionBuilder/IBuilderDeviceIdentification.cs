// Stand-in for the host platform: the identification of the description's device.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDeviceIdentification
    {
    }
}
