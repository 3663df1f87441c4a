// Stand-in for the host platform: one version of the OnlineDevice interface: the device's monitoring interval.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice15 : IOnlineDevice3
    {
        /// <summary>How often monitored values are read, in ticks.</summary>
        long MonitoringIntervalTicks { get; }
    }
}
