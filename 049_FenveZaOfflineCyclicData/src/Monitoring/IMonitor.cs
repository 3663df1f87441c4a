/*
 * The common monitor contract: it returns comms-server requests for a given protocol version and
 * takes back each response with its status. It also exposes comms health and raises
 * property-change events.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    public interface IMonitor : INotifyPropertyChanged
    {
        bool IsMonitoring { get; }

        CommsState CommsState { get; }

        Boolean Timeout { get; }

        UInt32 Tag { get; }

        _3S.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        IEnumerable<FenveZa.CommsServer.ECMPUserRequest> GetRequests(RtmoeVersion scheme);

        void ProcessResponse(Object response, FenveZa.CommsServer.T_RESPONSE_STATUS status);
    }
}
