/*
 * Shows the runtime state of one monitored link. Changes to the link state, the link status value
 * and, when a device monitor is given, its message rate all call Refresh. Refresh re-announces the
 * three properties that change with the state. The others are worked out on demand from the
 * monitor's state, the base link's type and direction, and the ILinkDevice found above the base
 * link.
 */
using FenveZa.ElreVia.Common.ViewModel;
using System;
using System.ComponentModel;
using FenveZa.OfflineCyclicData.Monitoring;
using FenveZa.OfflineCyclicData.Devices;
using _3S.ElreVia.Core.Objects;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Options;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    public class MonitoredLinkViewModel : ViewModelBase
    {
        public ILinkMonitor Monitor { get; private set; }
        public IDeviceMonitor DeviceMonitor { get; private set; }
        public string ParentDeviceName
        {
            get
            {
                var parentDevice = FrameworkObjectHelper.GetParentToRead<ILinkDevice>(Monitor.BaseLink);
                if (parentDevice != null)
                {
                    return parentDevice.FullDevicePathName;
                }

                return String.Empty;
            }
        }
        /// <summary>
        /// Formats as "path - (address)"; gives an empty string with no parent device.
        /// </summary>
        public string ParentDeviceNameAndAddress
        {
            get
            {
                var parentDevice = FrameworkObjectHelper.GetParentToRead<ILinkDevice>(Monitor.BaseLink);
                if (parentDevice != null)
                {
                    return String.Format("{0} - ({1})", parentDevice.FullDevicePathName, parentDevice.RtInterfaceAddress);
                }

                return String.Empty;
            }
        }
        /// <summary>
        /// False when there is no parent device or when that device's download mode is Ecmp.
        /// </summary>
        public bool SupportsLinkStatusMonitoring
        {
            get
            {
                var parentDevice = FrameworkObjectHelper.GetParentToRead<ILinkDevice>(Monitor.BaseLink);
                return parentDevice != null && parentDevice.DeviceCapabilities.DownloadMode != DownloadMode.Ecmp;
            }
        }
        /// <summary>
        /// A non-synchronous link counts as running only in RunningOp, and a synchronous link only
        /// in RunningSyncOp. Any other link type gives false.
        /// </summary>
        public bool LinkRunning
        {
            get
            {
                switch (Monitor.BaseLink.LinkType)
                {
                    case LinkType.NonSynchronous:
                        return Monitor.State.Value == CyclicLinkState.RunningOp;
                    case LinkType.Synchronous:
                        return Monitor.State.Value == CyclicLinkState.RunningSyncOp;
                }

                return false;
            }
            set { }
        }
        /// <summary>
        /// A running synchronous subscriber gives "Link synchronised and receiving data."; a
        /// running non-synchronous publisher gives "Link successfully transmitting data.".
        /// </summary>
        public string LinkStatusText
        {
            get
            {
                var direction = IsReceiver ? "receiving" : "transmitting";
                if (LinkRunning)
                {
                    if (IsSync)
                    {
                        return "Link synchronised and " + direction + " data.";
                    }

                    return "Link successfully " + direction + " data.";
                }

                return "No data being exchanged";
            }
        }
        /// <summary>
        /// Hidden when monitoring is not supported or the state is NotInUse or RunningPreOp. With
        /// latched monitoring on, a desired status shows the panel only when the link is not
        /// running, and a status that is not desired always shows it. With latched monitoring off,
        /// the panel shows only when the link is not running.
        /// </summary>
        public bool ShowLinkDetailsPanel
        {
            get
            {
                if (!SupportsLinkStatusMonitoring ||
                    Monitor.State.Value == CyclicLinkState.NotInUse ||
                    Monitor.State.Value == CyclicLinkState.RunningPreOp)
                {
                    // we're not downloaded. Just show normal link status
                    return false;
                }

                if (OptionManager.GetLatchedLinkMonitoring())
                {
                    if (Monitor.LinkStatus.Value.IsDesired)
                    {
                        return !LinkRunning;
                    }
                }
                else
                {
                    return !LinkRunning;
                }

                return true;
            }
        }
        public bool IsSync
        {
            get { return Monitor.BaseLink.LinkType == LinkType.Synchronous; }
        }
        public bool IsReceiver
        {
            get { return Monitor.BaseLink.LinkDirection == LinkDirection.Subscribe; }
        }

        /// <summary>
        /// Chains to the single-argument constructor first, so the link handlers are attached
        /// before the device monitor's. A null dMonitor is allowed.
        /// </summary>
        public MonitoredLinkViewModel(ILinkMonitor monitor, IDeviceMonitor dMonitor) : this(monitor)
        {
            DeviceMonitor = dMonitor;
            if (DeviceMonitor != null)
                DeviceMonitor.MessagePerSec.PropertyChanged += OnMonitorPropertyChanged;
        }

        public MonitoredLinkViewModel(ILinkMonitor monitor)
        {
            // A null monitor throws.
            Monitor = monitor ?? throw new ArgumentNullException("monitor");

            Monitor.State.PropertyChanged += OnMonitorPropertyChanged;
            Monitor.State.IsVisible = true;

            Monitor.LinkStatus.Value.PropertyChanged += OnMonitorPropertyChanged;
        }

        private void OnMonitorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// Re-announces only the properties that follow the state; the name and capability
        /// properties are not raised.
        /// </summary>
        internal void Refresh()
        {
            OnPropertyChanged("ShowLinkDetailsPanel");
            OnPropertyChanged("LinkRunning");
            OnPropertyChanged("LinkStatusText");
        }
    }
}
