// Stand-in for the host platform: one version of the OnlineDevice interface: shared connections in the background, the device's identification, its log, monitoring expressions.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice6 : IOnlineDevice5, IOnlineDevice2
    {
        void SetDeviceIdentification(IDeviceIdentification deviceId);

        IAsyncResult BeginSharedConnect(object owner, AsyncCallback callback, object state);

        void EndSharedConnect(IAsyncResult asyncResult);

        IAsyncResult BeginSharedDisconnect(object owner, AsyncCallback callback, object state);

        void EndSharedDisconnect(IAsyncResult asyncResult);

        ILoggerServiceHandler CreateLoggerServiceHandler();


    }
}
