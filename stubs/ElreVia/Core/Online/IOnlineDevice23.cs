// Stand-in for the host platform: one version of the OnlineDevice interface.
using System;
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice23 : IOnlineDevice19, IOnlineDevice17
    {
        /// <summary>Ends the connection at once, whatever is logged in through it.</summary>
        void ForceDisconnect();

        ITargetDescription TargetDescription { get; }

        InitialDeviceUserCredentialsCallback InitialDeviceUserCredentialsCallback { get; set; }

        event EventHandler<DuringDeviceLoginEventArgs> DuringDeviceLogin;

        event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;

        void SetTargetDescription(ITargetDescription targetDescription);

        void ResetOrigin(ResetOriginConfigurations configuration);

        void ResetLoggedOnUser();

        void SetLoggedOnUser(string stUser, string stPassword);

        bool SendEchoService(bool bSendPayload, out TimeSpan duration, out int nPayloadSize);

        IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName, out Version runtimeVersion);
    }
}
