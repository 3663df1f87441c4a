/*
 * Declares scripting contracts for reading the online status of cyclic links. These cover a
 * response holding link and mapping counts, a query against a device address with a timeout, and a
 * link monitor.
 */
using FenveZa.CommsServer;

namespace FenveZa.OfflineCyclicDataInterfaces.Python.Monitoring
{
    public interface IOnlineInfoResponse
    {
        int RxLinks { get; }

        int TxLinks { get; }

        int Mappings { get; }

        bool ResponseOk { get; }
    }

    public interface IScriptOnlineCyclicLinkInfo
    {
        string DeviceIpAddressStr { set; get; }

        CommsAddress DeviceIpAddress { get; set; }

        int InfoTimeout { get; set; }

        /// <summary>
        /// linkId and tx are nullable, so a request may leave them out.
        /// </summary>
        object GetOnlineInfo(
            int requestType,
            int? linkId,
            bool? tx );
    }

    public interface IScriptCyclicLinkMonitor
    {
        void CreateMonitors();

        void ReleaseMonitors();

        string[] MonitorLinks(
            int time );
    }
}
