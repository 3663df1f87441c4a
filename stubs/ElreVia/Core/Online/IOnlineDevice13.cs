// Stand-in for the host platform: one version of the OnlineDevice interface: the applications' information, services on a thread of the device.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice13 : IOnlineDevice12, IOnlineDevice9
    {
        byte[] CreateReadMonitoringService(IVarRef varRef, int id);
        void ReadApplicationList2(out string[] appNames, out IOnlineApplicationInfo[] appInfos);

        void ReadApplicationList2(int nStartIndex, int nMaxCount, out string[] appNames, out IOnlineApplicationInfo[] appInfos);

    }
}
