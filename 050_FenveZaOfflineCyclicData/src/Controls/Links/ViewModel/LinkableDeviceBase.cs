using System.Collections.ObjectModel;
using FenveZa.ElreVia.Common.ViewModel;
using FenveZa.OfflineCyclicData.Monitoring;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// A device drawn on the link canvas that links start from or end at (a link device, or a drive
    /// through its fitted Ethernet): its links, its monitor while monitoring, and its selection.
    /// </summary>
    public abstract class LinkableDeviceBase : ViewModelBase
    {
        private bool _isSelected;
        private bool _isTargetting;

        protected LinkableDeviceBase()
        {
            LogicalLinks = new ObservableCollection<LogicalLinkViewModel>();
        }

        /// <summary>The link device whose links this device draws (null for a drive without fitted Ethernet).</summary>
        public abstract LinkDeviceViewModel LinkableDevice { get; }

        /// <summary>The logical links this device publishes or subscribes to.</summary>
        public ObservableCollection<LogicalLinkViewModel> LogicalLinks { get; private set; }

        /// <summary>The device's monitor while monitoring is on, else null.</summary>
        public IDeviceMonitor OnlineDevice { get; protected set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        /// <summary>True while a new link being dragged is over this device.</summary>
        public bool IsTargetting
        {
            get { return _isTargetting; }
            set { _isTargetting = value; OnPropertyChanged("IsTargetting"); }
        }
    }
}
