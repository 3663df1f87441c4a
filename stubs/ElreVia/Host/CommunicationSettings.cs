// Stand-in for the host platform: the gateway, address and name through which a device is reached.
using System;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class CommunicationSettings : ICommunicationSettings7
    {
        public Guid Gateway { get; set; }

        public IDeviceAddress Address { get; set; }

        public string Name { get; set; } = string.Empty;

        public DeviceTrackingMode TrackingMode { get; set; }

        public const int DefaultMonitoringIntervalMsec = 200;

        public int MonitoringIntervalMsec { get; set; } = DefaultMonitoringIntervalMsec;
    }
}
