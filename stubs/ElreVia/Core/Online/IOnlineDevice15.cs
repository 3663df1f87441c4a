// Stand-in for the host platform: one version of the OnlineDevice interface: the device's monitoring interval.
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice15 : IOnlineDevice3
    {
        bool AreStatusAndMonitoringUpdatesSuspended { get; set; }
        byte[] CreateReadMonitoringService2(IAddressInfo ai, int id, out string stErrorMsg);
        IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out uint uiByteSize, out string stErrorMsg);
        /// <summary>How often monitored values are read, in ticks.</summary>
        long MonitoringIntervalTicks { get; }
    }
}
