// Stand-in for the host platform: one version of the OnlineManager interface.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineManager13 : IOnlineManager11
    {

        /// <summary>The guids of the applications that are logged in (bAlsoInactive: those of every project).</summary>
        System.Guid[] GetLoggedInApplications(bool bAlsoInactive);

        IGateway AddGateway(string stName, Guid gatewayGuid, Guid driverGuid, IGatewayParams driverParameters);

        event EventHandler<OnlineEventArgs> AfterDeviceLogin;
    }
}
