using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using FenveZa.OfflineCyclicData.Messages;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs
{
    /// <summary>
    /// One tab of a top-level tab (a section, the device editor, the section wizard). It sees the
    /// network and section of its top-level tab, and is told when it is shown, hidden, or when the
    /// device it shows changes.
    /// </summary>
    public abstract class SubTab : TabItem, INotifyPropertyChanged, IDisposable
    {
        private TabInfo _info;
        private LinkDeviceViewModel _selectedDevice;

        protected SubTab(TabContext context)
        {
            TabContext = context;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TabContext TabContext { get; private set; }

        public TabInfo Info
        {
            get { return _info; }
            protected set
            {
                _info = value;
                Header = value?.Title;
                ToolTip = value?.Description;
            }
        }

        /// <summary>The top-level tab this tab was added to.</summary>
        internal TopLevelTab Owner { get; set; }

        public NetworkViewModel Network => Owner?.Network;

        /// <summary>The cyclic links' message service.</summary>
        protected static ICyclicMessageService MsgSvr => CyclicSysInstances.MessageService;

        public SectionViewModel Section => Owner?.Section;

        /// <summary>The drives the tab lists (those with a fitted Ethernet or option modules), built on activation.</summary>
        public ObservableCollection<TopLevelDeviceViewModel> FilteredDevices { get; } = new ObservableCollection<TopLevelDeviceViewModel>();

        protected void ClearFilteredDevices()
        {
            foreach (var device in FilteredDevices)
            {
                device.Dispose();
            }
            FilteredDevices.Clear();
        }

        public LinkDeviceViewModel SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                if (ReferenceEquals(_selectedDevice, value))
                {
                    return;
                }

                _selectedDevice = value;
                OnSelectedDeviceChanged();
                OnPropertyChanged("SelectedDevice");
            }
        }

        /// <summary>The tab became the selected one.</summary>
        internal virtual void OnActivated()
        {
        }

        /// <summary>Another tab became the selected one.</summary>
        internal virtual void OnDeactivated()
        {
        }

        protected virtual void OnSelectedDeviceChanged()
        {
        }

        /// <summary>The top-level tab got another network.</summary>
        protected virtual void OnNetworkChanged()
        {
        }

        internal void Activate() => OnActivated();

        internal void Deactivate() => OnDeactivated();

        internal void NetworkChanged()
        {
            OnNetworkChanged();
            OnPropertyChanged("Network");
            OnPropertyChanged("Section");
        }

        /// <summary>Asks the top-level tab to show the tab of that id.</summary>
        protected void RequestTabSelection(string id)
        {
            Owner?.SelectTab(id);
        }

        public virtual void Save()
        {
        }

        public virtual void Reload()
        {
        }

        public virtual void Dispose()
        {
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
