// Stand-in for the host platform: one version of the OnlineDevice interface: the PLC shell, traces, the logged-on user, boot applications.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice8 : IOnlineDevice7
    {
        string LoggedOnPassword { get; }

        string LoggedOnUsername { get; }

        IPLCShellServiceHandler CreatePLCShellServiceHandler();

        IDeviceTraceManager CreateTraceManager(ITraceObjectFactory factory);

        void LoadBootApplication(string stAppName);

        void RegisterBootApplication(string stAppName);

        void ResetOrigin();

        void ReadApplicationList(out string[] names, out ApplicationState[] states);
    }
}
