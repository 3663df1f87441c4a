// Stand-in for the host platform: a library a device's description requires, by name, version and
// vendor, or through a placeholder.
namespace _3S.ElreVia.DeviceObject
{
    public interface IRequiredLib4
    {
        string LibName { get; }

        string Version { get; }

        string Vendor { get; }

        string PlaceHolderLib { get; }
    }
}
