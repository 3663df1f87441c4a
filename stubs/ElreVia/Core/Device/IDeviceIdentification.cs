// Stand-in for the host platform: which device description a device comes from.
namespace _3S.ElreVia.Core.Device
{
    public interface IDeviceIdentification
    {
        int Type { get; }

        string Id { get; }

        string Version { get; }
    }
}
