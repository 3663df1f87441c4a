// Stand-in for the host platform: the online manager. Each device object has one connection, a
// plain stand-in device that keeps the files written to it (OnlineDevice). Download and
// WriteBootApplication raise the events the host raises while (and after) it downloads an
// application or writes its boot application to a folder. No application is ever online under the stand-in.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{4011FBCC-C09C-4D5B-B27B-6F48D51E3BAC}")]
    [SystemInterface("_3S.ElreVia.Core.Online.IOnlineManager")]
    public class OnlineManager : IOnlineManager13
    {
        private readonly Dictionary<Guid, OnlineDevice> _devices = new Dictionary<Guid, OnlineDevice>();

        public event DuringApplicationDownloadEventHandler DuringApplicationDownload;

        public event AfterOfflineBootApplicationEventHandler AfterOfflineBootApplication;

        public event AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        public IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid)
        {
            if (!_devices.TryGetValue(deviceObjectGuid, out OnlineDevice device))
                _devices[deviceObjectGuid] = device = new OnlineDevice();
            return device;
        }

        public void Download(Guid applicationGuid)
        {
            DuringApplicationDownload?.Invoke(this, new OnlineDownloadEventArgs2(applicationGuid, null));
            AfterApplicationDownload2?.Invoke(this, new OnlineEventArgs2(applicationGuid, OnlineEventCause.Download, null));
        }

        public void WriteBootApplication(Guid applicationGuid, string stBootApplicationFile) =>
            AfterOfflineBootApplication?.Invoke(this, new OnlineEventArgs2(applicationGuid, OnlineEventCause.CompleteBootApplicationToFlash, stBootApplicationFile));
        public IOnlineApplication GetApplication(Guid applicationGuid) => null;

        public IOnlineVarRef CreateWatch(IVarRef varRef) => throw new InvalidOperationException("No application is online.");

        public IGatewayParams CreateGatewayParams() => new GatewayParams();
    }
}
