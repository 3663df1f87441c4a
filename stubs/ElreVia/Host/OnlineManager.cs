// Stand-in for the host platform: the online manager. Each device object has one connection, a
// plain stand-in device that keeps the files written to it (OnlineDevice). Download and
// WriteBootApplication raise the events the host raises before, while and after it downloads an
// application or writes its boot application to a folder (a download, or an online change, asks every download-tag
// provider found for its tags, and keeps what they wrote); a handler that cancels the download (or
// the login) before it starts makes it throw the handler's reason. Each application of an open project has its online
// side (OnlineApplication), with the connection to the device it is below; Login and Logout log it in and out as the user's commands do
// (the application's connection to its device with it: the device's first connection logs it in, its last one out).
// A device whose type's target setting online\custom-online-device names a plug-in's online device (a type guid) gets
// that device, initialised with the stand-in's connection, which it wraps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{4011FBCC-C09C-4D5B-B27B-6F48D51E3BAC}")]
    [SystemInterface("_3S.ElreVia.Core.Online.IOnlineManager")]
    public class OnlineManager : IOnlineManager13
    {
        // Named and typed as the host keeps it: a plug-in (035) reads it by name to drop a stale connection.
        private readonly Dictionary<Guid, IOnlineDevice> _onlineDevices = new Dictionary<Guid, IOnlineDevice>();
        private readonly Dictionary<Guid, OnlineApplication> _applications = new Dictionary<Guid, OnlineApplication>();

        public event DuringApplicationDownloadEventHandler DuringApplicationDownload;

        public event AfterOfflineBootApplicationEventHandler AfterOfflineBootApplication;

        public event AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        public IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid)
        {
            if (!_onlineDevices.TryGetValue(deviceObjectGuid, out IOnlineDevice device))
            {
                _onlineDevices[deviceObjectGuid] = device = WrapByTargetSetting(deviceObjectGuid, new OnlineDevice { DeviceGuid = deviceObjectGuid });
                device.AfterDeviceLogin += (s, e) => AfterDeviceLogin?.Invoke(this, e);
                device.AfterDeviceLogout += (s, e) => AfterDeviceLogout?.Invoke(this, e);
            }
            return device;
        }

        /// <summary>The target setting of a device's type that names the plug-in's online device (a type guid) which wraps the host's connection.</summary>
        public const string CustomOnlineDeviceSetting = "online\\custom-online-device";

        /// <summary>The plug-in's online device that the device's type names (created, then initialised with the host's connection), else the host's own.</summary>
        private static IOnlineDevice WrapByTargetSetting(Guid deviceObjectGuid, IOnlineDevice device)
        {
            IProject project = Array.Find(SystemInstances.Engine.Projects.Projects ?? new IProject[0], p => SystemInstances.ObjectMgr.ExistsObject(p.Handle, deviceObjectGuid));
            if (project == null || !(SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, deviceObjectGuid).Object is IDeviceObject deviceObject))
                return device;
            string typeGuid = ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).GetValue(deviceObject.DeviceIdentification, CustomOnlineDeviceSetting);
            if (string.IsNullOrEmpty(typeGuid))
                return device;
            var wrapper = (IOnlineDeviceWrapper)ComponentManager.Singleton.CreateInstance(new Guid(typeGuid));
            wrapper.Initialize(deviceObjectGuid, device);
            return (IOnlineDevice)wrapper;
        }

        public void Download(Guid applicationGuid) => Download(applicationGuid, false);

        /// <summary>Downloads the application, or (bOnlineChange) only its changes while it runs; the download
        /// carries the tags of the plug-ins' download-tag providers.</summary>
        public void Download(Guid applicationGuid, bool bOnlineChange)
        {
            KindOfDownloadCommand kind = bOnlineChange ? KindOfDownloadCommand.OnlineChange : KindOfDownloadCommand.Download;
            var before = new OnlineCancelDownloadEventArgs(applicationGuid, kind);
            BeforeApplicationDownload?.Invoke(this, before);
            if (before.CancelReason != null)
                throw before.CancelReason;
            DuringApplicationDownload?.Invoke(this, new OnlineDownloadEventArgs2(applicationGuid, null));
            List<ICustomDownloadTagProvider> providers = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(ICustomDownloadTagProvider).FullName)
                .Select(type => ComponentManager.Singleton.CreateInstance(type) as ICustomDownloadTagProvider).Where(p => p != null).ToList();
            _downloadTags[applicationGuid] = AddCustomDownloadTags(providers, applicationGuid, bOnlineChange);
            AfterApplicationDownload2?.Invoke(this, new OnlineEventArgs2(applicationGuid, bOnlineChange ? OnlineEventCause.OnlineChange : OnlineEventCause.Download, null));
            // The whole application is downloaded and left on the device as its boot application.
            AfterApplicationDownload?.Invoke(this, new OnlineDownloadEventArgs3(applicationGuid, null, kind, BootProjectTransferMode.Boot));
            foreach (ICustomDownloadTagProvider provider in providers)
            {
                provider.SetDownloadResult(0);
                if (provider.ExistingDownloadTagsRequested)
                    using (var existing = new BinaryWriter(new MemoryStream()))
                    {
                        // Each data tag written under the provider's vendor tag: its id, its size and its bytes.
                        foreach (ServiceTag tag in _downloadTags[applicationGuid][provider.VendorSpecificTagID]?.Children ?? new ServiceTag[0])
                        {
                            existing.Write(tag.TagId);
                            existing.Write(tag.Size);
                            existing.Write(tag.Data);
                        }
                        provider.SetExistingDownloadTags(existing);
                    }
            }
        }

        private readonly Dictionary<Guid, ServiceTag> _downloadTags = new Dictionary<Guid, ServiceTag>();

        /// <summary>The custom tags the application's last download carried (one complex tag a vendor id, holding
        /// its providers' tags), or null.</summary>
        public ServiceTag GetDownloadTags(Guid applicationGuid) => _downloadTags.TryGetValue(applicationGuid, out ServiceTag tags) ? tags : null;

        /// <summary>As the host builds a download: each provider adds its tags under the complex tag of its vendor id,
        /// asked again (with the index of its last tag written, -1 for none) until it has finished.</summary>
        private static ServiceTag AddCustomDownloadTags(IEnumerable<ICustomDownloadTagProvider> providers, Guid applicationGuid, bool bOnlineChange)
        {
            var download = new ServiceTag(0, false);
            foreach (ICustomDownloadTagProvider provider in providers)
            {
                ServiceTag vendor = download[provider.VendorSpecificTagID] ?? (ServiceTag)download.AddComplexTag(provider.VendorSpecificTagID);
                int nFirst = vendor.Children.Count;
                bool bFinished;
                do
                    provider.GetCustomDownloadTag(vendor, vendor.Children.Count - nFirst - 1, applicationGuid, bOnlineChange, out bFinished);
                while (!bFinished);
                if (vendor.Children.Count == 0)
                    download.Children.Remove(vendor);
            }
            return download;
        }

        public void WriteBootApplication(Guid applicationGuid, string stBootApplicationFile) =>
            AfterOfflineBootApplication?.Invoke(this, new OnlineEventArgs2(applicationGuid, OnlineEventCause.CompleteBootApplicationToFlash, stBootApplicationFile));
        /// <summary>The online side of an application of an open project, with the connection to the device it is below; null for any other object.</summary>
        public IOnlineApplication GetApplication(Guid applicationGuid)
        {
            if (!_applications.TryGetValue(applicationGuid, out OnlineApplication application))
            {
                IProject project = Array.Find(SystemInstances.Engine.Projects.Projects ?? new IProject[0], p => SystemInstances.ObjectMgr.ExistsObject(p.Handle, applicationGuid));
                if (project == null || !(SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, applicationGuid).Object is IApplicationObject))
                    return null;
                IMetaObjectStub device = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, applicationGuid);
                while (device != null && !typeof(IDeviceObject).IsAssignableFrom(device.ObjectType))
                    device = device.ParentObjectGuid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, device.ParentObjectGuid);
                _applications[applicationGuid] = application = new OnlineApplication(applicationGuid, device == null ? null : GetOnlineDevice(device.ObjectGuid));
            }
            return application;
        }

        public IGatewayParams CreateGatewayParams() => new GatewayParams();

        /// <summary>A watch of the variable in its application, which must be logged in.</summary>
        public IOnlineVarRef CreateWatch(IVarRef varRef)
        {
            var reference = (VarRef)varRef;
            var application = (OnlineApplication)GetApplication(reference.ApplicationGuid);
            if (application == null || !application.IsLoggedIn)
                throw new InvalidOperationException("The application is not logged in.");
            return application.CreateWatch(reference);
        }

        /// <summary>The stand-in's watches are read and written through their application, not as a device's monitoring expressions.</summary>
        public IMonitoringExpression[] GetMonitoringExpressions(IOnlineVarRef[] varRefs) =>
            throw new NotSupportedException("The stand-in's watches are written through their application (WriteVariables).");

        public event AfterApplicationLoginEventHandler AfterApplicationLogin;

        public event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        public Guid[] GetLoggedInApplications(bool bAlsoInactive)
        {
            var loggedIn = new List<Guid>();
            foreach (KeyValuePair<Guid, OnlineApplication> application in _applications)
                if (application.Value.IsLoggedIn)
                    loggedIn.Add(application.Key);
            return loggedIn.ToArray();
        }

        public event AfterApplicationLogoutEventHandler AfterApplicationLogout;

        public event ApplicationStateChangedEventHandler ApplicationStateChanged;

        public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        public event AfterApplicationDownloadEventHandler AfterApplicationDownload;

        /// <summary>Logs the application in (the controller runs it in the state given).</summary>
        public void Login(Guid applicationGuid, ApplicationState state)
        {
            var application = (OnlineApplication)GetApplication(applicationGuid) ?? throw new ArgumentException("Not an application: " + applicationGuid);
            var before = new OnlineCancelEventArgs(applicationGuid);
            BeforeApplicationLogin?.Invoke(this, before);
            if (before.CancelReason != null)
                throw before.CancelReason;
            (application.OnlineDevice as IOnlineDevice3)?.SharedConnect(application);
            application.IsLoggedIn = true;
            AfterApplicationLogin?.Invoke(this, new OnlineEventArgs(applicationGuid));
            application.RaiseLoggedIn(true, new OnlineEventArgs(applicationGuid));
            SetState(applicationGuid, state);
        }

        public void Logout(Guid applicationGuid)
        {
            var application = (OnlineApplication)GetApplication(applicationGuid) ?? throw new ArgumentException("Not an application: " + applicationGuid);
            var before = new OnlineCancelEventArgs(applicationGuid);
            BeforeApplicationLogout?.Invoke(this, before);
            if (before.CancelReason != null)
                throw before.CancelReason;
            application.IsLoggedIn = false;
            (application.OnlineDevice as IOnlineDevice3)?.SharedDisconnect(application);
            AfterApplicationLogout?.Invoke(this, new OnlineEventArgs(applicationGuid));
            application.RaiseLoggedIn(false, new OnlineEventArgs(applicationGuid));
            SetState(applicationGuid, ApplicationState.None);
        }

        /// <summary>The controller reports a new state of the application (start, stop, a breakpoint …).</summary>
        public void SetState(Guid applicationGuid, ApplicationState state)
        {
            ((OnlineApplication)GetApplication(applicationGuid)).ApplicationState = state;
            ApplicationStateChanged?.Invoke(this, new OnlineEventArgs(applicationGuid));
        }

        private readonly List<IGateway> _gateways = new List<IGateway>();

        public IGateway[] GetGateways() => _gateways.ToArray();

        public IGateway GetGateway(Guid gatewayGuid) => _gateways.Find(g => g.GatewayGuid == gatewayGuid);

        public IGateway AddGateway(string stName, Guid driverGuid, IGatewayParams driverParameters) => AddGateway(stName, Guid.NewGuid(), driverGuid, driverParameters);

        public IGateway AddGateway(string stName, Guid gatewayGuid, Guid driverGuid, IGatewayParams driverParameters)
        {
            var gateway = new Gateway(stName, gatewayGuid, driverGuid, driverParameters);
            _gateways.Add(gateway);
            return gateway;
        }

        public void RemoveGateway(Guid gatewayGuid) => _gateways.RemoveAll(g => g.GatewayGuid == gatewayGuid);

        /// <summary>The gateway driver of the guid among the components found.</summary>
        public IGatewayDriver GetGatewayDriver(Guid driverGuid) => GetGatewayDrivers().FirstOrDefault(d => d.DriverGuid == driverGuid);

        /// <summary>The drivers among the components found, and those that the gateway clients found offer.</summary>
        public IGatewayDriver[] GetGatewayDrivers() => ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IGatewayDriver).FullName)
            .Select(type => ComponentManager.Singleton.CreateInstance(type) as IGatewayDriver)
            .Concat(ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(_3S.ElreVia.Core.Online.GwClient.IGatewayClient).FullName)
                .SelectMany(type => (ComponentManager.Singleton.CreateInstance(type) as _3S.ElreVia.Core.Online.GwClient.IGatewayClient)?.GetGatewayDrivers() ?? new IGatewayDriver[0]))
            .Where(d => d != null).ToArray();

        /// <summary>The component's editor factory for the driver, among the components found.</summary>
        public IGatewayConfigEditorFactory GetGatewayConfigEditorFactory(Guid driverGuid) => ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IGatewayConfigEditorFactory).FullName)
            .Select(type => ComponentManager.Singleton.CreateInstance(type) as IGatewayConfigEditorFactory).FirstOrDefault(f => f?.DriverGuid == driverGuid);

        public ITargetDescription CreateTargetDescription(IDeviceAddress parentAddress, IDeviceAddress address, string stName, string stVendorName, string stTypeName) =>
            new TargetDescription(address, parentAddress, 0, 0, 0, stName, stTypeName);

        private readonly Dictionary<string, EdgeGatewayDevice> _edgeDevices = new Dictionary<string, EdgeGatewayDevice>();

        /// <summary>The device at an address a gateway resolved: the runtime of an edge gateway there (the same one each time).</summary>
        public IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress address)
        {
            if (!(address is DeviceAddress))
                throw new NotSupportedException("The stand-in reaches devices only through their device objects or a gateway's address.");
            if (!_edgeDevices.TryGetValue(address.ToString(), out EdgeGatewayDevice device))
                _edgeDevices[address.ToString()] = device = new EdgeGatewayDevice(stGatewayName, address);
            return device;
        }

        /// <summary>The edge gateways reached so far, by address.</summary>
        public IReadOnlyDictionary<string, EdgeGatewayDevice> EdgeDevices => _edgeDevices;

        public ITargetDescription2 CreateTargetDescription2(IDeviceAddress address, IDeviceAddress parentAddress, uint uiType, uint uiId, uint uiVersion, string stName, string stTypeName, string stVendorName) =>
            new TargetDescription(address, parentAddress, (int)uiType, (int)uiId, (int)uiVersion, stName, stTypeName);

        public event EventHandler<OnlineEventArgs> AfterDeviceLogin;

        public event EventHandler<OnlineEventArgs> AfterDeviceLogout;
    }
}
