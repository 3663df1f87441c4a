// Stand-in for the host platform: the handler of a device manager's device event (a device plugged into a slot).
namespace _3S.ElreVia.DeviceObject
{
    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
}
