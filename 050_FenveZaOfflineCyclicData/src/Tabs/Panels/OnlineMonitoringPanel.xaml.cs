namespace FenveZa.OfflineCyclicData.Tabs.Panels
{
    using global::_3S.ElreVia.Core;
    using FenveZa.OfflineCyclicData.Monitoring;
    using FenveZa.OfflineCyclicData.Options;
    using FenveZa.OfflineCyclicData.Tabs.Sections;
    using FenveZa.OfflineCyclicData.ViewModel;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using global::_3S.ElreVia.Core.Options;
    using FenveZa.OfflineCyclicData.Commands;

    /// <summary>
    /// Interaction logic for OnlineMonitoringPanel.xaml
    /// </summary>
    public partial class OnlineMonitoringPanel : NetworkLinkTabItem, IDisposable
    {
        /// <summary>
        /// The monitored link backing field.
        /// </summary>
        private MonitoredLogicalLink _monitoredLink;

        /// <summary>
        /// The Main panel mappings sub tab instance to monitor link selection events.
        /// </summary>
        private MappingsSubTab _mappingsSubTab;

        /// <summary>
        /// The selected link device view model.
        /// </summary>
        private object _selectedItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineMonitoringPanel"/> class to be used in the link editor.
        /// </summary>
        /// <param name="network">The network view model instance.</param>
        /// <param name="sDevice">The selected link device in the mappings view.</param>
        /// <param name="mappingsSubTab">The parent mappings view.</param>
        public OnlineMonitoringPanel(NetworkViewModel network, SubscribingDevice sDevice, MappingsSubTab mappingsSubTab)
        {
            // Subscribes to the global option storage; Dispose must be called to unsubscribe, or
            // the storage keeps this panel reachable and keeps refreshing it.
            this.Network = network;
            this.SubscribingDevice = sDevice;
            this._mappingsSubTab = mappingsSubTab;

            this.InitializeComponent();

            SystemInstances.OptionStorage.OptionChanged += this.OptionStorage_OptionChanged;
        }

        /// <summary>
        /// Gets or sets the Network view model for the link editor.
        /// </summary>
        public NetworkViewModel Network { get; set; }

        /// <summary>
        /// Gets or sets the monitored link.
        /// </summary>
        public MonitoredLogicalLink MonitoredLink
        {
            get
            {
                return this._monitoredLink;
            }

            set
            {
                if (this._monitoredLink == value)
                {
                    return;
                }

                this._monitoredLink = value;
                this.OnPropertyChanged("MonitoredLink");
            }
        }

        /// <summary>
        /// Gets the global reset device status instance command.
        /// </summary>
        public UserInterfaceDeleteGateCommand ResetCommand
        {
            get
            {
                return ResetDeviceCommand.Command;
            }
        }

        /// <summary>
        /// Gets the global wink device status instance command.
        /// </summary>
        public UserInterfaceDeleteGateCommand WinkCommand
        {
            get
            {
                return WinkDeviceCommand.Command;
            }
        }

        /// <summary>
        /// Activates link monitors when this panels gains focus, and releases link monitors when the panel loses focus.
        /// </summary>
        /// <param name="isActive">A true value indicates that this panel gains focus; a false value indicates that this panel loses focus.</param>
        internal void Active(bool isActive)
        {
            // Activating rebuilds monitors only if the selection differs from the one last
            // recorded. Releasing here also clears _selectedItem, so reactivating on the same
            // selection creates the monitors again.
            if (isActive)
            {
                this.UpdateMonitors();
            }
            else
            {
                this.ReleaseMonitors();
                this._selectedItem = null;
            }
        }

        /// <summary>
        /// Refreshes the monitored logical link with new monitor objects upon changing link mappings.
        /// </summary>
        public void RefreshMonitors()
        {
            // Skips the selection comparison: monitors are always released and then rebuilt from
            // the current selection.
            this.ReleaseMonitors();
            this.CreateLinkMonitors();
        }

        /// <summary>
        /// Handles the event of a link device selection change in the Main panel.
        /// </summary>
        protected override void SubscribingDeviceChanged()
        {
            // The base handler runs only when UpdateMonitors actually acted on a new selection.
            if (this.UpdateMonitors())
            {
                base.SubscribingDeviceChanged();
            }
        }

        /// <summary>
        /// Creates the link monitor objects.
        /// </summary>
        /// <param name="createArgs">Method args to pass to the CreateLinkMonitors method.</param>
        private void CreateLinkMonitors(Tuple<object, MonitorAction> createArgs = null)
        {
            // UpdateMonitors passes the selection and action it already computed. Without args,
            // both come from the current tree selection. ReleaseOnly and None fall through the
            // switch and create nothing.
            object selectedItem = createArgs?.Item1 ?? this._mappingsSubTab?.LinkControlSelectedItem;
            MonitorAction monitorAction = createArgs?.Item2 ?? this.GetMonitorAction(selectedItem);

            switch (monitorAction)
            {
                // When derived here, this action implies SubscribingDevice.PublishingLink is set.
                // A selected link fills the receivers of the publishing link, a selected device
                // fills sub panels, and any other type creates nothing.
                case MonitorAction.RenewDeviceOrLink:
                    if (selectedItem is CyclicLinkViewModel)
                    {
                        this.MonitoredLink = new MonitoredLogicalLink(this.Network, this.SubscribingDevice.PublishingLink.LinkId, this, selectedItem);
                        this.MonitoredLink.PopulateLinkRxDevices(this.SubscribingDevice.PublishingLink.LinkId, this.Network);
                        break;
                    }
                    else if (selectedItem is LinkDeviceViewModel)
                    {
                        this.MonitoredLink = new MonitoredLogicalLink(this.Network, this.SubscribingDevice.PublishingLink.LinkId, this, selectedItem);
                        this.MonitoredLink.PopulateLinkSubPanels();
                        break;
                    }
                    else
                    {
                        break;
                    }

                case MonitorAction.RenewRxOnlyDevice:
                    // GetMonitorAction returns this action only for a LinkDeviceViewModel, so the
                    // cast holds on that path. A device without links uses link id 0.
                    LinkDeviceViewModel device = selectedItem as LinkDeviceViewModel;
                    this.MonitoredLink = new MonitoredLogicalLink(this.Network, device.Links.Count > 0 ? device.Links[0].LinkId : 0, this, selectedItem);
                    this.MonitoredLink.PopulateLinkSubPanels();
                    break;
            }
        }

        /// <summary>
        /// Determines whether the specified device contains a publishing link.
        /// </summary>
        /// <param name="device">The device received from the selected item changed event.</param>
        /// <returns>A value indicating whether the device has no publishing link.</returns>
        private bool HasNoPublishingLink(LinkDeviceViewModel device)
        {
            // A device with no links at all counts as having no publishing link.
            foreach (CyclicLinkViewModel ld in device.Links)
            {
                if (ld.IsPublishing)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Updates the link monitors if the link selection has changed.
        /// </summary>
        /// <returns>A value indicating whether that change has occured.</returns>
        private bool UpdateMonitors()
        {
            object selectedItem = this._mappingsSubTab?.LinkControlSelectedItem;
            MonitorAction monitorAction = this.GetMonitorAction(selectedItem);
            if (monitorAction != MonitorAction.None)
            {
                if (this.SelectedItemChanged(selectedItem))
                {
                    this.ReleaseMonitors();
                    if (monitorAction != MonitorAction.ReleaseOnly)
                    {
                        this.CreateLinkMonitors(new Tuple<object, MonitorAction>(selectedItem, monitorAction));
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines which object selection has changed within the object selection tree in the Main panel.
        /// </summary>
        /// <param name="newSelected">The new selected item.</param>
        /// <returns>A value indicating that the selection has changed.</returns>
        private bool SelectedItemChanged(object newSelected)
        {
            // Null and type differences are checked first; items of the same type compare by
            // MetaObject.ObjectGuid. The stored selection is updated only when a change is found.
            bool selectionChanged = false;
            if ((this._selectedItem == null) || (newSelected == null))
            {
                if (this._selectedItem != newSelected)
                {
                    selectionChanged = true;
                }
            }
            else if (this._selectedItem.GetType() != newSelected.GetType())
            {
                selectionChanged = true;
            }
            else if (newSelected is CyclicLinkViewModel ldvmA && ldvmA.MetaObject.ObjectGuid != ((CyclicLinkViewModel)this._selectedItem).MetaObject.ObjectGuid)
            {
                selectionChanged = true;
            }
            else if (newSelected is LinkDeviceViewModel ldvmB && ldvmB.MetaObject.ObjectGuid != ((LinkDeviceViewModel)this._selectedItem).MetaObject.ObjectGuid)
            {
                selectionChanged = true;
            }

            if (selectionChanged)
            {
                this._selectedItem = newSelected;
            }

            return selectionChanged;
        }

        /// <summary>
        /// Determines which monitoring action should take place, given the specified item is selected in the object selection tree.
        /// </summary>
        /// <param name="selectedItem">The object selected in the object selection tree.</param>
        /// <returns>The platform-specific term used to describe each MonitorAction.</returns>
        private MonitorAction GetMonitorAction(object selectedItem)
        {
            // With a publishing link, every selection, including none, gives RenewDeviceOrLink.
            // Without one, a device lacking a publishing link gives RenewRxOnlyDevice, no
            // selection gives ReleaseOnly, and anything else gives None, which leaves monitors
            // untouched.
            if (this.SubscribingDevice?.PublishingLink == null)
            {
                if (selectedItem is LinkDeviceViewModel device && this.HasNoPublishingLink(device))
                {
                    return MonitorAction.RenewRxOnlyDevice;
                }

                return selectedItem != null ? MonitorAction.None : MonitorAction.ReleaseOnly;
            }
            else
            {
                return MonitorAction.RenewDeviceOrLink;
            }
        }

        /// <summary>
        /// Releases link monitor objects.
        /// </summary>
        private void ReleaseMonitors()
        {
            // Release comes before Dispose. Clearing the property makes a second call do nothing
            // and notifies bindings.
            if (this.MonitoredLink != null)
            {
                this.MonitoredLink.Release();
                this.MonitoredLink.Dispose();
                this.MonitoredLink = null;
            }
        }

        /// <summary>
        /// Occurs when option is changed.
        /// </summary>
        /// <param name="sender">The current object.</param>
        /// <param name="e">The <see cref="OptionEventArgs"/> instance containing the key about changed option.</param>
        private void OptionStorage_OptionChanged(object sender, OptionEventArgs e)
        {
            // Only the RT Ethernet option triggers a refresh, and only while monitors exist.
            if (e.OptionKey.Name == OptionManager.RtEthernetIdentifier && this.MonitoredLink != null)
            {
                this.MonitoredLink.Refresh();
            }
        }

        /// <summary>
        /// Executes any cleanup necessary.
        /// </summary>
        public void Dispose()
        {
            // Only unsubscribes; any live monitors are not released here.
            SystemInstances.OptionStorage.OptionChanged -= this.OptionStorage_OptionChanged;
        }
    }
}
