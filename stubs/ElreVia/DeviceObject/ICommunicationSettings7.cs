// Stand-in for the host platform: one version of the CommunicationSettings interface: the monitoring interval.
namespace _3S.ElreVia.DeviceObject
{
    public interface ICommunicationSettings7 : ICommunicationSettings5
    {
        int MonitoringIntervalMsec { get; set; }
    }
}
