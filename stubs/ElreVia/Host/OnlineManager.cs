// Stand-in for the host platform: the online manager. Each device object has one connection, a
// plain stand-in device that keeps the files written to it (OnlineDevice). Download and
// WriteBootApplication raise the events the host raises while it downloads an application or
// writes its boot application to a folder. No application is ever logged in under the stand-in.
using System;
using System.Collections.Generic;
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
        private readonly Dictionary<Guid, OnlineDevice> _devices = new Dictionary<Guid, OnlineDevice>();

        public event DuringApplicationDownloadEventHandler DuringApplicationDownload;

        public event AfterOfflineBootApplicationEventHandler AfterOfflineBootApplication;

        public IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid)
        {
            if (!_devices.TryGetValue(deviceObjectGuid, out OnlineDevice device))
                _devices[deviceObjectGuid] = device = new OnlineDevice();
            return device;
        }

        public void Download(Guid applicationGuid) =>
            DuringApplicationDownload?.Invoke(this, new OnlineDownloadEventArgs2(applicationGuid, null));

        public void WriteBootApplication(Guid applicationGuid, string stBootApplicationFile) =>
            AfterOfflineBootApplication?.Invoke(this, new OnlineEventArgs2(applicationGuid, OnlineEventCause.CompleteBootApplicationToFlash, stBootApplicationFile));
        /// <summary>The application of an open project, with the connection to the device it is below; null for any other guid.</summary>
        public IOnlineApplication GetApplication(Guid applicationGuid)
        {
            foreach (IProject project in SystemInstances.Engine.Projects.Projects)
            {
                if (!SystemInstances.ObjectMgr.ExistsObject(project.Handle, applicationGuid))
                    continue;
                IMetaObjectStub device = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, applicationGuid);
                while (device != null && !typeof(IDeviceObject).IsAssignableFrom(device.ObjectType))
                    device = device.ParentObjectGuid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, device.ParentObjectGuid);
                return new OnlineApplication(applicationGuid, device == null ? null : GetOnlineDevice(device.ObjectGuid));
            }
            return null;
        }

        public IOnlineVarRef CreateWatch(IVarRef varRef) => throw new InvalidOperationException("No application is online.");

        public IGatewayParams CreateGatewayParams() => new GatewayParams();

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
        public IGatewayDriver GetGatewayDriver(Guid driverGuid)
        {
            foreach (Guid type in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IGatewayDriver).FullName))
            {
                var driver = ComponentManager.Singleton.CreateInstance(type) as IGatewayDriver;
                if (driver?.DriverGuid == driverGuid)
                    return driver;
            }
            return null;
        }

        public IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress address) =>
            throw new NotSupportedException("The stand-in reaches devices only through their device objects.");

        public ITargetDescription2 CreateTargetDescription2(IDeviceAddress address, IDeviceAddress parentAddress, uint uiType, uint uiId, uint uiVersion, string stName, string stTypeName, string stVendorName) =>
            throw new NotSupportedException("No gateway runs behind the stand-in's gateways.");

        public event EventHandler<OnlineEventArgs> AfterDeviceLogin;

        public event EventHandler<OnlineCancelEventArgs> BeforeApplicationDownload;

        public event EventHandler<OnlineEventArgs> AfterApplicationDownload;
    }
}
