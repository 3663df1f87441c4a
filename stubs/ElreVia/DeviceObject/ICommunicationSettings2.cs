// Stand-in for the host platform: communication settings with the device's name.

namespace _3S.ElreVia.DeviceObject
{
    public interface ICommunicationSettings2 : ICommunicationSettings
    {
        string Name { get; set; }
    }
}
