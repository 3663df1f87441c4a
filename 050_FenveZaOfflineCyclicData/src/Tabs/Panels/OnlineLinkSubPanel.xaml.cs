namespace FenveZa.OfflineCyclicData.Tabs.Panels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using FenveZa.ElreVia.Plugins.Common.Annotations;
    using FenveZa.OfflineCyclicData.Commands;
    using FenveZa.OfflineCyclicData.Converters;
    using FenveZa.OfflineCyclicData.Monitoring;
    using FenveZa.OfflineCyclicData.Utils;
    using FenveZa.OfflineCyclicData.ViewModel;
    using MachineControlStudio.Common.Helpers;
    using global::_3S.ElreVia.DeviceObject;

    /// <summary>
    /// Interaction logic for OnlineLinkSubPanel.xaml
    /// </summary>
    public partial class OnlineLinkSubPanel : UserControl, INotifyPropertyChanged
    {
        #region Property backing fields

        /// <summary>
        /// The parent collection of statuses for this link monitoring panel.
        /// </summary>
        private ObservableCollection<Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool>> _parentStatusCollection;

        /// <summary>
        /// The status item for this link monitoring panel.
        /// </summary>
        private Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool> _statusItem;

        /// <summary>
        /// A value indicating whether this network link has been downloaded with a working configuration.
        /// </summary>
        private bool _linkDownloaded;

        /// <summary>
        /// The overall status string of the online link panel.
        /// </summary>
        private string _itemOverallStatus;

        /// <summary>
        /// The status detail string of the online link panel.
        /// </summary>
        private string _itemStatusDetail;

        /// <summary>
        /// The status solution guidance of the online link panel.
        /// </summary>
        private string _itemStatusSolution;

        /// <summary>
        /// A value indicating whether the received watchdog is 'reset'.
        /// </summary>
        private bool _isOperational;

        /// <summary>
        /// The status color of the online link panel.
        /// </summary>
        private SolidColorBrush _itemStatusBrush;

        /// <summary>
        /// The CyclicLinkState instance backing field.
        /// </summary>
        private CyclicLinkState _linkState;

        /// <summary>
        /// The This reference of the parent panel.
        /// </summary>
        private OnlineLinkSubPanel _thisPanel;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineLinkSubPanel"/> class.
        /// </summary>
        /// <param name="viewModel">A <see cref="MonitoredLinkViewModel"/> object for the sub panel.</param>
        /// <param name="transmitter">A bool indicating is the parent link of the sub panel is a transmitter.</param>
        /// <param name="deviceView">A bool indicating what view this sub panel is populated to.</param>
        /// <param name="parentStatusCollection">The parent control's status collection which this sub panel will interact with.</param>
        public OnlineLinkSubPanel(MonitoredLinkViewModel viewModel, bool transmitter, bool deviceView, ObservableCollection<Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool>> parentStatusCollection)
        {
            // The parent collection must already exist here; the status item is added to it before
            // the XAML is loaded, so the parent holds an entry for this panel from the start.
            this.MonitoredLinkVm = viewModel;
            this.IsTransmitter = transmitter;
            this.ParentDevice = this.TryGetShortDeviceName(viewModel.Monitor.BaseLink.FullDevicePathName);
            this.TxOrRxStr = this.IsTransmitter ? "Transmitter" : "Receiver";
            this.DeviceView = deviceView;
            this._parentStatusCollection = parentStatusCollection;
            // The first entry carries state NONE and downloaded true. Tuples are immutable, so
            // later updates build a new tuple and put it at this entry's index in the parent
            // collection.
            this._statusItem = new Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool>(this.MonitoredLinkVm.Monitor.LinkId, LinkStateHelper.E_STATE.NONE, this.IsTransmitter ? MonitoredLinkType.TX : MonitoredLinkType.RX, true);
            // Added only once. UpdateParentLinkStatusCollection finds this entry again with
            // IndexOf and writes nothing if the parent has removed it.
            this._parentStatusCollection.Add(this._statusItem);
            this.InitializeComponent();
            // StatusDetail is created by InitializeComponent, so this hook must come after it.
            // Every change to that TextBlock's Text refreshes the status, colour, solution and the
            // parent entry.
            DependencyPropertyDescriptor statusDetailTextDescriptor = DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));
            statusDetailTextDescriptor.AddValueChanged(this.StatusDetail, this.OnStatusDetailChanged);
            // The hook is detached while the panel is unloaded and attached again when it is loaded,
            // taking a text that changed meanwhile.
            this.Loaded += (s, e) =>
            {
                statusDetailTextDescriptor.RemoveValueChanged(this.StatusDetail, this.OnStatusDetailChanged);
                statusDetailTextDescriptor.AddValueChanged(this.StatusDetail, this.OnStatusDetailChanged);
                if (!string.IsNullOrEmpty(this.StatusDetail.Text) && this.StatusDetail.Text != this.ItemStatusDetail)
                {
                    this.OnStatusDetailChanged(this.StatusDetail, EventArgs.Empty);
                }
            };
            this.Unloaded += (s, e) => statusDetailTextDescriptor.RemoveValueChanged(this.StatusDetail, this.OnStatusDetailChanged);
            // Exposes the panel to bindings through a property that raises change notification.
            this.ThisPanel = this;

            GC.Collect();
        }

        /// <summary>
        /// Gets the MonitoredLinkVm backing field.
        /// </summary>
        public MonitoredLinkViewModel MonitoredLinkVm { get; }

        /// <summary>
        /// Gets a value indicating whether the ParentLink is a transmitter.
        /// </summary>
        public bool IsTransmitter { get; }

        /// <summary>
        /// Gets a string indicating if the ParentLink is a transmitter/receiver for User Interface Tooltip.
        /// </summary>
        public string TxOrRxStr { get; }

        /// <summary>
        /// Gets a string indicating the plc device that the ParentLink is connected to.
        /// </summary>
        public string ParentDevice { get; }

        /// <summary>
        /// Gets a value indicating whether the current Tab being viewed is the Devices or Links tab.
        /// </summary>
        public bool DeviceView { get; }

        /// <summary>
        /// Gets or sets the link state of the MonitoredLink.
        /// </summary>
        public LinkStateHelper.T_STATE_GROUP LinkStateGroup { get; set; }

        /// <summary>
        /// Gets the global wink device status instance command.
        /// </summary>
        public UserInterfaceDeleteGateCommand WinkCommand
        {
            get
            {
                // Returns the one shared command instance, so every panel binds to the same
                // object.
                return WinkDeviceCommand.Command;
            }
        }

        /// <summary>
        /// Gets the link device guid which holds the MonitoredLinkVM.
        /// </summary>
        public Guid LinkDeviceMetaObjectGuid
        {
            get
            {
                // Resolves to the device object that ProjectHelper.FindObjectAbove returns for the
                // parent guid. If none is found, it falls back to the parent guid itself. It gives
                // Guid.Empty when the view model, the monitor or the parent guid is absent.
                Guid? parentGuid = this.MonitoredLinkVm?.DeviceMonitor?.MetaObject.ParentObjectGuid;
                if (parentGuid.HasValue)
                {
                    Guid objectGuid = parentGuid.Value;
                    IDeviceObject deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(objectGuid);
                    if (deviceObject != null)
                    {
                        return deviceObject.MetaObject.ObjectGuid;
                    }

                    return objectGuid;
                }

                return Guid.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the overall status string of the online link panel.
        /// </summary>
        public string ItemOverallStatus
        {
            get
            {
                return this._itemOverallStatus;
            }

            set
            {
                if (this._itemOverallStatus == value)
                {
                    return;
                }

                this._itemOverallStatus = value;
                this.OnPropertyChanged("ItemOverallStatus");
            }
        }

        /// <summary>
        /// Gets or sets the status detail string of the online link panel.
        /// </summary>
        public string ItemStatusDetail
        {
            get
            {
                return this._itemStatusDetail;
            }

            set
            {
                if (this._itemStatusDetail == value)
                {
                    return;
                }

                this._itemStatusDetail = value;
            }
        }

        /// <summary>
        /// Gets or sets the status solution guidance of the online link panel.
        /// </summary>
        public string ItemStatusSolution
        {
            get
            {
                return this._itemStatusSolution;
            }

            set
            {
                if (this._itemStatusSolution == value)
                {
                    return;
                }

                this._itemStatusSolution = value;
                this.OnPropertyChanged("ItemStatusSolution");
            }
        }

        /// <summary>
        /// Gets or sets the status colour of the online link panel.
        /// </summary>
        public SolidColorBrush ItemStatusBrush
        {
            get
            {
                return this._itemStatusBrush;
            }

            set
            {
                if (this._itemStatusBrush == value)
                {
                    return;
                }

                this._itemStatusBrush = value;
                this.OnPropertyChanged("ItemStatusBrush");
            }
        }

        /// <summary>
        /// Gets or sets the link state of the CyclicLink.
        /// </summary>
        public CyclicLinkState LinkState
        {
            get
            {
                return this._linkState;
            }

            set
            {
                if (this._linkState != value)
                {
                    this._linkState = value;
                }

                // Notification depends on LinkStateGroup.GroupState rather than on the previous
                // field value. A value equal to the group's state is stored without raising
                // LinkState.
                if (this.LinkStateGroup.GroupState == value)
                {
                    return;
                }

                this.OnPropertyChanged("LinkState");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the received watchdog is 'reset'.
        /// </summary>
        public bool IsOperational
        {
            get
            {
                return this._isOperational;
            }

            set
            {
                if (this._isOperational == value)
                {
                    return;
                }

                this._isOperational = value;
                // Raises LinkState rather than IsOperational, so bindings on LinkState are
                // re-evaluated when this flag flips.
                this.OnPropertyChanged("LinkState");
            }
        }

        /// <summary>
        /// Gets or sets the _This parent reference.
        /// </summary>
        public OnlineLinkSubPanel ThisPanel
        {
            get
            {
                return this._thisPanel;
            }

            set
            {
                if (this._thisPanel == value)
                {
                    return;
                }

                this._thisPanel = value;
                this.OnPropertyChanged("ThisPanel");
            }
        }

        /// <summary>
        /// Handles the OnStatusDetailChanged event of the StatusDetail control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnStatusDetailChanged(object sender, EventArgs e)
        {
            // All displayed values come from LinkStateGroup, so it must be assigned before the
            // StatusDetail text changes.
            this.ItemOverallStatus = EnumDescriptionConverter.GetEnumDescription(this.LinkStateGroup.State);
            this.ItemStatusSolution = LinkStateHelper.SolutionMessages[this.LinkStateGroup.SolutionID];
            this.ItemStatusBrush = this.LinkStateGroup.StatusColour;

            // A rejected configuration or a download hint marks the link as not downloaded. Any
            // other state counts as downloaded, and that flag becomes Item4 of the parent entry.
            if ((this.LinkStateGroup.FaultID == "ConfigRejected") || (this.LinkStateGroup.SolutionID == "DownloadConfig"))
            {
                this._linkDownloaded = false;
            }
            else
            {
                this._linkDownloaded = true;
            }

            // Must run before ItemStatusDetail takes the new text, because the update compares
            // against the previous detail. Swapping the two lines would hide changes that only
            // affect the text.
            UpdateParentLinkStatusCollection(this.LinkStateGroup.State, this._linkDownloaded, this.StatusDetail.Text);

            this.ItemStatusDetail = this.StatusDetail.Text;
        }

        /// <summary>
        /// Tries to shorten a pathname to only the device name and and type, e.g. "CCD (PN-IO)".
        /// </summary>
        /// <param name="fullPathName">The fullPathName to shorten.</param>
        /// <returns>A string containing the shortened pathname.</returns>
        private string TryGetShortDeviceName(string fullPathName)
        {
            try
            {
                // Keeps the text between the first '(' and the first ')'; for example "Plc (CCD)"
                // gives "CCD". With no ')' or a ')' before the '(', the call throws and the full
                // name is returned. With no '(' the text before ')' is kept.
                string deviceFullName = fullPathName.Remove(fullPathName.IndexOf(')'));
                return deviceFullName.Substring(fullPathName.IndexOf('(') + 1);
            }
            catch
            {
            }

            return fullPathName;
        }

        /// <summary>
        /// Updates the parent's monitored link status collection (kept internally to the link monitor panel).
        /// </summary>
        /// <param name="state">The state of the status item.</param>
        /// <param name="dLinkDownloaded">A value indicating that the account for a basic mismatch process data length fault, when the link has been downloaded.</param>
        /// <param name="statusDetail">The status description of the status item.</param>
        private void UpdateParentLinkStatusCollection(LinkStateHelper.E_STATE state, bool dLinkDownloaded, string statusDetail)
        {
            // The entry is replaced only when the state or the detail text changed; a change to
            // the downloaded flag alone does not replace it. IndexOf compares tuples by value, not
            // by reference.
            if ((state != this._statusItem.Item2) || (statusDetail != this.ItemStatusDetail))
            {
                int i = this._parentStatusCollection.IndexOf(this._statusItem);
                if (i > -1)
                {
                    this._statusItem = new Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool>(this._statusItem.Item1, state, this._statusItem.Item3, dLinkDownloaded);
                    // Assigning by index raises a Replace notification on the
                    // ObservableCollection.
                    this._parentStatusCollection[i] = this._statusItem;
                }
            }
        }

        #region INotifyPropertyChange Implementation

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This notification property helper method.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [NotifyPropertyChangedInvocator]
        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
