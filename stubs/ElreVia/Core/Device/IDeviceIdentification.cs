// Stand-in for the host platform: the identification of a device type.
namespace _3S.ElreVia.Core.Device
{
    public interface IDeviceIdentification
    {
        int Type { get; }

        string Id { get; }

        string Version { get; }
    }
}
