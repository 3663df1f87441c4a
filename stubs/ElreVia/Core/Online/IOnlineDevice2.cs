// Stand-in for the host platform: one version of the OnlineDevice interface: connecting and disconnecting in the background, the applications on the device, writing variables.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice2 : IOnlineDevice
    {
        IOnlineVarRef[] PreparedVarRefs { get; }

        event BeforeDeviceLoginEventHandler BeforeDeviceLogin;

        event BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

        IAsyncResult BeginConnect(AsyncCallback callback, object state);

        void EndConnect(IAsyncResult asyncResult);

        IAsyncResult BeginDisconnect(AsyncCallback callback, object state);

        void EndDisconnect(IAsyncResult asyncResult);

        string[] ReadApplicationList();

        string[] ReadApplicationList(int nStartIndex, int nMaxCount);

        void DeleteApplication(string stApplication);


        void GetServiceStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems);
    }
}
