// Stand-in for the host platform: one version of the OnlineManager interface.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineManager13 : IOnlineManager11
    {

        /// <summary>An empty set of gateway parameters.</summary>
        IGatewayParams CreateGatewayParams();

        /// <summary>The guids of the applications that are logged in (bAlsoInactive: those of every project).</summary>
        System.Guid[] GetLoggedInApplications(bool bAlsoInactive);

        IGateway AddGateway(string stName, Guid gatewayGuid, Guid driverGuid, IGatewayParams driverParameters);

        ITargetDescription2 CreateTargetDescription2(IDeviceAddress address, IDeviceAddress parentAddress, uint uiType, uint uiId, uint uiVersion, string stName, string stTypeName, string stVendorName);

        event EventHandler<OnlineEventArgs> AfterDeviceLogin;
    }
}
