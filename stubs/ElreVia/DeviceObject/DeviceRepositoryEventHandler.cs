// Stand-in for the host platform: a handler of the device repository's events.
namespace _3S.ElreVia.DeviceObject
{
    public delegate void DeviceRepositoryEventHandler(object sender, DeviceRepositoryEventArgs e);
}
