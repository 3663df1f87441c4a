// Stand-in for the host platform: one version of the OnlineManager interface.
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineManager
    {
        /// <summary>The connection to the device object (of the primary project).</summary>
        IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid);

        /// <summary>Raised while an application (GuidObject) is downloaded, after its code.</summary>
        event DuringApplicationDownloadEventHandler DuringApplicationDownload;

        /// <summary>Raised after a boot application was written to a folder offline (Data: its file).</summary>
        event AfterOfflineBootApplicationEventHandler AfterOfflineBootApplication;
        /// <summary>The online side of an application; null when the application was never online.</summary>
        IOnlineApplication GetApplication(Guid applicationGuid);

        IOnlineVarRef CreateWatch(IVarRef varRef);

        /// <summary>The monitoring expressions of the watches (their variables, prepared values, forcing).</summary>
        IMonitoringExpression[] GetMonitoringExpressions(IOnlineVarRef[] varRefs);

        event AfterApplicationLoginEventHandler AfterApplicationLogin;

        event AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event ApplicationStateChangedEventHandler ApplicationStateChanged;

        /// <summary>Raised before an application logs in; a handler may cancel the login.</summary>
        event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        /// <summary>Raised before an application logs out; a handler may cancel the logout.</summary>
        event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        /// <summary>An empty set of gateway parameters.</summary>
        IGatewayParams CreateGatewayParams();

        /// <summary>The gateways the user has configured.</summary>
        IGateway[] GetGateways();

        IGateway GetGateway(Guid gatewayGuid);

        /// <summary>A connection to the device at the address behind the gateway of the name.</summary>
        IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress address);

        /// <summary>The installed gateway driver of the guid (null: none).</summary>
        IGatewayDriver GetGatewayDriver(System.Guid driverGuid);

        void RemoveGateway(Guid gatewayGuid);

        /// <summary>Every installed gateway driver.</summary>
        IGatewayDriver[] GetGatewayDrivers();

        /// <summary>The factory of the editor of the driver's parameters (null: none; the caller shows its own).</summary>
        IGatewayConfigEditorFactory GetGatewayConfigEditorFactory(Guid driverGuid);

        /// <summary>The description of a device at the address (behind the device at the parent address).</summary>
        ITargetDescription CreateTargetDescription(IDeviceAddress parentAddress, IDeviceAddress address, string stName, string stVendorName, string stTypeName);

        /// <summary>Adds a gateway of the driver under a new guid.</summary>
        IGateway AddGateway(string stName, System.Guid driverGuid, IGatewayParams driverParameters);

        /// <summary>Raised after a device (GuidObject) was connected.</summary>
        event EventHandler<OnlineEventArgs> AfterDeviceLogin;

        /// <summary>Raised after a device (GuidObject) was disconnected.</summary>
        event EventHandler<OnlineEventArgs> AfterDeviceLogout;
    }

    public delegate void BeforeApplicationLoginEventHandler(object sender, OnlineCancelEventArgs e);

    public delegate void AfterApplicationLoginEventHandler(object sender, OnlineEventArgs e);

    public delegate void AfterApplicationLogoutEventHandler(object sender, OnlineEventArgs e);

    public delegate void ApplicationStateChangedEventHandler(object sender, OnlineEventArgs e);

    public delegate void DuringApplicationDownloadEventHandler(object sender, OnlineEventArgs e);

    public delegate void AfterOfflineBootApplicationEventHandler(object sender, OnlineEventArgs e);
}
