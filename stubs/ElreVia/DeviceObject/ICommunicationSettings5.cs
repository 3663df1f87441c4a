// Stand-in for the host platform: communication settings with the tracking mode.

namespace _3S.ElreVia.DeviceObject
{
    public interface ICommunicationSettings5 : ICommunicationSettings2
    {
        DeviceTrackingMode TrackingMode { get; set; }
    }
}
