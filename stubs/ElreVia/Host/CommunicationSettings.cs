// Stand-in for the host platform: the gateway, address and name through which a device is reached.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class CommunicationSettings : ICommunicationSettings7
    {
        public Guid Gateway { get; set; }

        private IDeviceAddress _address;

        /// <summary>The device whose settings these are (it sets itself here).</summary>
        internal IObject Device { get; set; }

        /// <summary>For a device in a project, the device manager raises DeviceAddressChanging before the address changes.</summary>
        public IDeviceAddress Address
        {
            get => _address;
            set
            {
                if (Device?.MetaObject != null)
                    (ComponentManager.Singleton.TryGetSystemInstance<IDeviceManager>() as DeviceManager)?.RaiseDeviceAddressChanging(Device.MetaObject.ProjectHandle, Device.MetaObject.ObjectGuid, value);
                _address = value;
            }
        }

        public string Name { get; set; } = string.Empty;

        public DeviceTrackingMode TrackingMode { get; set; }

        public const int DefaultMonitoringIntervalMsec = 200;

        public int MonitoringIntervalMsec { get; set; } = DefaultMonitoringIntervalMsec;
    }
}
