// Stand-in for the host platform: one version of the OnlineDevice interface: services with a timeout, file download notifications, the operating mode, wink.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice16 : IOnlineDevice15, IOnlineDevice14
    {
        DeviceOperatingMode OperatingMode { get; }

        IServiceReader ExecuteServiceSyncronously(IServiceWriter serviceWriter, TimeSpan timeout);

        bool SendFileDownloadNotificationService(string stApplicationName, FileDownloadNotificationMode mode);

        void SwitchOperatingMode(DeviceOperatingMode mode);

        void Wink();
    }
}
