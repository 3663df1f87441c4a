/*
 * Derives the sample-period limits and defaults for a section's data settings from the devices
 * linked in the network and exposes them as change-notifying properties for the XAML view to bind
 * to. The first time the tab is activated, it walks every link device whose download mode is Sml.
 * It narrows the sync (master) and non-sync (slave) ranges to the values all those devices share.
 * It then writes the resulting defaults back into the section model. Later activations keep the
 * values from that first pass.
 */
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.Tabs;
using FenveZa.OfflineCyclicData.ViewModel;
using System;
using System.Linq;

namespace FenveZa.OfflineCyclicData.Tabs.Sections
{
    /// <summary>
    /// Interaction logic for DataSubTab.xaml
    /// </summary>
    public partial class DataSubTab : SubTab
    {
        /// <summary>
        /// Backing fields for the derived limits. The min fields start at 0 and are raised per
        /// device, while the max and default fields are set to Int64.MaxValue in the constructor
        /// and lowered per device.
        /// </summary>
        private long _minMasterSamplePeriod;
        private long _maxMasterSamplePeriod;
        private long _defaultMasterSamplePeriod;
        private long _minSlaveSamplePeriod;
        private long _maxSlaveSamplePeriod;
        private long _defaultSlaveSamplePeriod;

        /// <summary>
        /// Exposes the slave mapping count as a checkbox-style flag. Setting it to true stores
        /// exactly 1 and replaces any larger count, and setting it to false stores 0.
        /// </summary>
        public bool IncludeSlaveData
        {
            get { return Section.SlaveMappings.ActiveMappings != 0; }
            set
            {
                Section.SlaveMappings.ActiveMappings = value ? 1 : 0;
                OnPropertyChanged("IncludeSlaveData");
            }
        }

        public long MinMasterSamplePeriod
        {
            get
            {
                return _minMasterSamplePeriod;
            }
            private set
            {
                // The equality check suppresses the PropertyChanged event when the value is
                // unchanged, and each setter below follows the same pattern.
                if (_minMasterSamplePeriod == value)
                    return;
                _minMasterSamplePeriod = value;
                OnPropertyChanged("MinMasterSamplePeriod");
            }
        }

        public long MaxMasterSamplePeriod
        {
            get
            {
                return _maxMasterSamplePeriod;
            }
            private set
            {
                if (_maxMasterSamplePeriod == value)
                    return;
                _maxMasterSamplePeriod = value;
                OnPropertyChanged("MaxMasterSamplePeriod");
            }
        }

        public long DefaultMasterSamplePeriod
        {
            get
            {
                return _defaultMasterSamplePeriod;
            }
            private set
            {
                if (_defaultMasterSamplePeriod == value)
                    return;
                _defaultMasterSamplePeriod = value;
                OnPropertyChanged("DefaultMasterSamplePeriod");
            }
        }

        public long MinSlaveSamplePeriod
        {
            get
            {
                return _minSlaveSamplePeriod;
            }
            private set
            {
                if (_minSlaveSamplePeriod == value)
                    return;
                _minSlaveSamplePeriod = value;
                OnPropertyChanged("MinSlaveSamplePeriod");
            }
        }

        public long MaxSlaveSamplePeriod
        {
            get
            {
                return _maxSlaveSamplePeriod;
            }
            private set
            {
                if (_maxSlaveSamplePeriod == value)
                    return;
                _maxSlaveSamplePeriod = value;
                OnPropertyChanged("MaxSlaveSamplePeriod");
            }
        }

        public long DefaultSlaveSamplePeriod
        {
            get
            {
                return _defaultSlaveSamplePeriod;
            }
            private set
            {
                if (_defaultSlaveSamplePeriod == value)
                    return;
                _defaultSlaveSamplePeriod = value;
                OnPropertyChanged("DefaultSlaveSamplePeriod");
            }
        }

        private bool _firstRun = true;
        public DataSubTab(TabContext mode) : base(mode)
        {
            InitializeComponent();
            Info = new SynchronizedOnlyTabInfo("TAB_Data", Properties.Resources.DataSubTab_Title, Properties.Resources.DataSubTab_Description);
            // Maximums and defaults start at the largest long so the first device's value is
            // always smaller and replaces them. The minimums keep their default of 0 so any
            // positive device value raises them.
            MaxMasterSamplePeriod = Int64.MaxValue;
            MaxSlaveSamplePeriod = Int64.MaxValue;
            DefaultMasterSamplePeriod = Int64.MaxValue;
            DefaultSlaveSamplePeriod = Int64.MaxValue;

            // Binding against the control itself lets the XAML read the Min/Max/Default properties
            // and IncludeSlaveData directly.
            this.DataContext = this;
        }

        internal override void OnActivated()
        {
            // The common values can change when the links are changed so we need to store first time we activate
            if (_firstRun)
            {

                // Builds the intersection of device ranges: the largest minimum, the smallest
                // maximum and the smallest default. For example, sync ranges 250–8000 (default
                // 1000) and 500–4000 (default 2000) give Min 500, Max 4000 and Default 1000. If no
                // Sml device exists, the minimums stay 0 and the maximums and defaults stay
                // Int64.MaxValue.
                foreach (var device in Network.LinkDevices.Where(d => d.ReadObject.DeviceCapabilities.DownloadMode == DownloadMode.Sml))
                {
                    //calculate common mins and maxs of devices with links
                    if (device.ReadObject.DeviceCapabilities.SyncCapabilities.MinSamplePeriod > MinMasterSamplePeriod)
                        MinMasterSamplePeriod = device.ReadObject.DeviceCapabilities.SyncCapabilities.MinSamplePeriod;

                    if (device.ReadObject.DeviceCapabilities.SyncCapabilities.MaxSamplePeriod < MaxMasterSamplePeriod)
                        MaxMasterSamplePeriod = device.ReadObject.DeviceCapabilities.SyncCapabilities.MaxSamplePeriod;

                    if (device.ReadObject.DeviceCapabilities.SyncCapabilities.DefaultSamplePeriod < DefaultMasterSamplePeriod)
                        DefaultMasterSamplePeriod = device.ReadObject.DeviceCapabilities.SyncCapabilities.DefaultSamplePeriod;

                    if (device.ReadObject.DeviceCapabilities.NonSyncCapabilities.MinSamplePeriod > MinSlaveSamplePeriod)
                        MinSlaveSamplePeriod = device.ReadObject.DeviceCapabilities.NonSyncCapabilities.MinSamplePeriod;

                    if (device.ReadObject.DeviceCapabilities.NonSyncCapabilities.MaxSamplePeriod < MaxSlaveSamplePeriod)
                        MaxSlaveSamplePeriod = device.ReadObject.DeviceCapabilities.NonSyncCapabilities.MaxSamplePeriod;

                    if (device.ReadObject.DeviceCapabilities.NonSyncCapabilities.DefaultSamplePeriod < DefaultSlaveSamplePeriod)
                        DefaultSlaveSamplePeriod = device.ReadObject.DeviceCapabilities.NonSyncCapabilities.DefaultSamplePeriod;
                }
                // The smallest default can fall below the largest minimum when it came from a
                // device with a lower floor. For example, defaults 250 and 400 with minimum 500
                // lift the default to 500.
                if (DefaultMasterSamplePeriod < MinMasterSamplePeriod)
                    DefaultMasterSamplePeriod = MinMasterSamplePeriod;
                if (DefaultSlaveSamplePeriod < MinSlaveSamplePeriod)
                    DefaultSlaveSamplePeriod = MinSlaveSamplePeriod;

                // update the view model in case the sample periods in the UI will outside the correct range
                Section.MasterSamplePeriod = DefaultMasterSamplePeriod;
                // The section's periods are overwritten with the defaults here, so any value
                // previously held in the section model is replaced on the first activation.
                Section.SlavesSamplePeriod = DefaultSlaveSamplePeriod;

                // Clearing the flag makes every later activation skip the scan and keep the first
                // computed limits, even if the linked devices change afterwards.
                _firstRun = false;
            }

            // Base activation runs on every call, including calls after the first.
            base.OnActivated();
        }
    }
}
