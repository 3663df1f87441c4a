// Stand-in for the host platform: DeviceConverterNotificationHandler, the converter's progress notification.

namespace _3S.ElreVia.DeviceObject
{
    public delegate void DeviceConverterNotificationHandler(string stMessage);
}
