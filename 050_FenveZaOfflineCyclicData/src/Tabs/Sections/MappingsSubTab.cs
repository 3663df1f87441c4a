/*
 * Shows a WPF sub-tab where the user picks a publishing cyclic link, sees which devices subscribe
 * to it, creates links through a link control and an overlay, and deletes them as undoable
 * actions. On activation it builds a view model for each top-level network device that has a
 * fitted ethernet or options, watches their link collections, and wraps each ethernet and each
 * option in a SubscribingDevice. A selection in the link control fills AllPublishingLinks, and the
 * first entry becomes PublishingLink. Setting PublishingLink passes the link to every
 * SubscribingDevice and takes SubscribingLink and SelectedDevice from the one that reports it
 * subscribes. The chosen link is stored per section and restored by RefreshLinks, and an online
 * monitoring panel is added to the details tabs only while the network is monitoring.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenveZa.OfflineCyclicData.Controls.Links;
using FenveZa.OfflineCyclicData.Controls.Links.ViewModel;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.Options;
using FenveZa.OfflineCyclicData.Tabs.Panels;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;
using _3S.ElreVia.Core;

namespace FenveZa.OfflineCyclicData.Tabs.Sections
{
    /// <summary>
    /// Interaction logic for MappingsSubTab.xaml
    /// </summary>
    public partial class MappingsSubTab : SubTab
    {
        /// <summary>
        /// Raw selection from the link control: a CyclicLinkViewModel, a LinkDeviceViewModel, or
        /// any other object, which leaves AllPublishingLinks empty.
        /// </summary>
        private object _linkControlSelectedItem;
        /// <summary>
        /// OnSubscribingDevicePropertyChanged reads this and the field below directly and does
        /// nothing when either is null.
        /// </summary>
        private CyclicLinkViewModel _publishingLink;
        private CyclicLinkViewModel _subscribingLink;

        /// <summary>
        /// Id handed to TabInfo in the constructor.
        /// </summary>
        internal static string ViewInfoId = "TAB_Mappings";

        /// <summary>
        /// Gets the subscribing devices
        /// </summary>
        public ObservableCollection<SubscribingDevice> SubscribingDevices { get; private set; }

        /// <summary>
        /// Gets the selected subscribing device
        /// </summary>
        public SubscribingDevice SelectedSubscribingDevice => SubscribingDevices.FirstOrDefault(sd =>
            sd.Device?.ReadModel?.MetaObject?.ObjectGuid == SelectedDevice?.ReadModel?.MetaObject?.ObjectGuid);

        /// <summary>
        /// The publishing cyclic link to be configured in this view
        /// </summary>
        public CyclicLinkViewModel PublishingLink
        {
            get { return _publishingLink; }
            set
            {
                // Reference comparison: assigning the current link again is a no-op, so nothing is
                // pushed to the subscribing devices or stored.
                if (_publishingLink == value)
                {
                    return;
                }

                _publishingLink = value;
                // Reset before the scan below, so both stay null when no subscribing device
                // reports subscribing to the new link.
                _subscribingLink = null;
                SelectedDevice = null;
                OnPropertyChanged("PublishingLink");
                if (value?.MetaObject != null)
                {
                    // Stored per section and read back by RefreshLinks. Setting null stores
                    // nothing, so the previous guid is kept.
                    OptionManager.SetLastSelectedLinkGuid(value.SectionId, value.MetaObject.ObjectGuid);
                }
                // Any device that reports subscribing sets SubscribingLink and SelectedDevice, so
                // when several match, the last one in collection order wins.
                foreach (var sd in SubscribingDevices)
                {
                    sd.PublishingLink = value;
                    if (sd.IsSubscribingToActiveLink)
                    {
                        SubscribingLink = sd.SubscribingLink;
                        SelectedDevice = sd.Device;
                    }
                }
            }
        }

        /// <summary>
        /// The subscribing cyclic link to be configured in this view
        /// </summary>
        public CyclicLinkViewModel SubscribingLink
        {
            get { return _subscribingLink; }
            set
            {
                if (_subscribingLink == value)
                {
                    return;
                }

                _subscribingLink = value;
                OnPropertyChanged("SubscribingLink");
            }
        }

        /// <summary>
        /// Gets or sets the LinkControl Selected Item.
        /// </summary>
        public object LinkControlSelectedItem
        {
            get { return _linkControlSelectedItem; }
            set
            {
                if (_linkControlSelectedItem == value)
                {
                    return;
                }

                _linkControlSelectedItem = value;

                // Rebuilt from scratch on every new selection.
                AllPublishingLinks.Clear();
                var monitorUpdate = false;
                // A link selects itself, a link device selects all of its publishing links, and
                // any other value leaves the list empty and PublishingLink null.
                var pl = _linkControlSelectedItem as CyclicLinkViewModel;
                if (pl != null)
                {
                    AllPublishingLinks.Add(pl);
                }
                else
                {
                    if (_linkControlSelectedItem is LinkDeviceViewModel ld)
                    {
                        foreach (var link in ld.Links)
                        {
                            if (link.IsPublishing)
                            {
                                AllPublishingLinks.Add(link);
                            }
                        }

                        // A device with no publishing links asks the monitoring panel, if one
                        // exists, to refresh its monitors.
                        if (!AllPublishingLinks.Any())
                        {
                            monitorUpdate = true;
                        }
                    }
                }

                if (monitorUpdate)
                {
                    var olmPanel = GetOnlineMonitoringPanel();
                    olmPanel?.RefreshMonitors();
                }
                // Example: a device with links A (publishing), B (subscribing) and C (publishing)
                // gives [A, C], so PublishingLink becomes A.
                PublishingLink = AllPublishingLinks.FirstOrDefault();
                
                OnPropertyChanged("LinkControlSelectedItem");
            }
        }

        /// <summary>
        /// Gets the list of all publishing links
        /// </summary>
        public ObservableCollection<CyclicLinkViewModel> AllPublishingLinks { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The tab context</param>
        public MappingsSubTab(TabContext context)
            : base(context)
        {
            InitializeComponent();
            Info = new TabInfo(ViewInfoId, "Mappings", Properties.Resources.MappingsSubTab_Description);
            // The collections exist before DataContext is set, so bindings to them start from
            // empty lists rather than null.
            AllPublishingLinks = new ObservableCollection<CyclicLinkViewModel>();
            SubscribingDevices = new ObservableCollection<SubscribingDevice>();
            DataContext = this;
        }

        /// <summary>
        /// Rebuilds the devices and subscribing devices of the network when the tab is activated
        /// </summary>
        internal override void OnActivated()
        {
            base.OnActivated();
            // Old subscribing devices are unhooked and disposed before the rebuild, so repeated
            // activation does not stack handlers on them.
            ClearSubscribingDevices();
            ClearFilteredDevices();
            if (Network != null)
            {
                foreach (var device in Network.TopLevelDevices)
                {
                    var tl = new TopLevelDeviceViewModel(device, Section, createOnlyValid: true);
                    // Top-level devices with neither a fitted ethernet nor options are skipped
                    // entirely and never appear in FilteredDevices.
                    if (tl.FittedEthernet != null || tl.Options.Count != 0)
                    {
                        if (tl.FittedEthernet != null)
                        {
                            // Added or removed links on the ethernet and on every option are
                            // routed to OnLinkCollectionChanged.
                            tl.FittedEthernet.Links.CollectionChanged += OnLinkCollectionChanged;
                        }
                        foreach (var option in tl.Options)
                        {
                            option.Links.CollectionChanged += OnLinkCollectionChanged;
                        }

                        FilteredDevices.Add(tl);
                        
                        if (tl.FittedEthernet != null)
                        {
                            // Each ethernet and each option becomes its own entry. Example: a
                            // device with an ethernet and two options adds three
                            // SubscribingDevices.
                            var ethernetSDevice = new SubscribingDevice(tl.FittedEthernet, SubscribingDevices);
                            SubscribingDevices.Add(ethernetSDevice);
                            ethernetSDevice.PropertyChanged += OnSubscribingDevicePropertyChanged;
                        }

                        foreach (var option in tl.Options)
                        {
                            var sDevice = new SubscribingDevice(option, SubscribingDevices);
                            SubscribingDevices.Add(sDevice);
                            sDevice.PropertyChanged += OnSubscribingDevicePropertyChanged;
                        }
                    }
                }
            }

            // Runs after FilteredDevices is filled, because FindLinkById searches only that
            // collection.
            RefreshLinks();
            UpdateMonitoringTab();
        }

        protected override void OnNetworkChanged()
        {
            if (Network != null)
            {
                // Only the IsMonitoring change is acted on, in Network_PropertyChanged.
                Network.PropertyChanged += Network_PropertyChanged;
            }
        }

        protected override void OnSelectedDeviceChanged()
        {
            // Takes the first subscribing link on the selected device whose LinkId matches the
            // publishing link, or null when either side is missing or nothing matches.
            CyclicLinkViewModel subLink = null;

            if (SelectedDevice != null && PublishingLink != null)
            {
                foreach (var link in SelectedDevice.Links)
                {
                    if (link.IsSubscribing && link.LinkId == PublishingLink.LinkId)
                    {
                        subLink = link;
                        break;
                    }
                }
            }

            SubscribingLink = subLink;

            // SelectedSubscribingDevice is computed, so its change is raised by hand. The
            // monitoring panel is bound to it.
            OnPropertyChanged("SelectedSubscribingDevice");

            base.OnSelectedDeviceChanged();
        }

        private void Network_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsMonitoring")
            {
                UpdateMonitoringTab();
            }
        }

        /// <summary>
        /// Some new links where added or deleted, refresh bindings.
        /// </summary>
        /// <param name="sender">Sender originating event</param>
        /// <param name="e">Event data</param>
        private void OnLinkCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions get special handling. Removals and other actions just refresh.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var link in e.NewItems.OfType<CyclicLinkViewModel>())
                {
                    if (link.IsPublishing)
                    {
                        // Setting a new PublishingLink also stores its guid, so the RefreshLinks
                        // call below restores this same link.
                        PublishingLink = link;
                    }

                    // Pushed for every added link, even when PublishingLink did not change and the
                    // setter returned early.
                    foreach (var subscribingDevice in SubscribingDevices)
                    {
                        subscribingDevice.PublishingLink = PublishingLink;
                    }

                    if (link.IsSubscribing)
                    {
                        SubscribingLink = link;
                    }
                }
            }

            // May replace the selection with the stored link for the section, through
            // LinkControlSelectedItem.
            RefreshLinks();
        }

        /// <summary>
        /// Called when a device of subscribing device has changed properties (IsSubscribingToActiveLink)
        /// </summary>
        /// <param name="sender">The device whos property has changed</param>
        /// <param name="e">The property changed event data</param>
        private void OnSubscribingDevicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var device = sender as SubscribingDevice;
            if (e.PropertyName == "IsSubscribingToActiveLink" && device != null)
            {
                // A device that starts subscribing to the active link becomes the selected device.
                if (device.IsSubscribingToActiveLink)
                {
                    SelectedDevice = device.Device;
                }
                else
                {
                    if (_publishingLink == null || _subscribingLink == null)
                    {
                        return;
                    }

                    // When a device stops subscribing, the code first looks for an entry for the
                    // same device (matched by ObjectGuid) that still subscribes, then for any
                    // entry that still subscribes.
                    var subscribingSameDevice =
                        SubscribingDevices.FirstOrDefault(
                            d =>
                                d.IsSubscribingToActiveLink &&
                                d.Device.MetaObject.ObjectGuid == SelectedDevice.MetaObject.ObjectGuid);

                    if (subscribingSameDevice == null)
                    {
                        subscribingSameDevice = SubscribingDevices.FirstOrDefault(d => d.IsSubscribingToActiveLink);
                    }

                    if (subscribingSameDevice == null)
                    {
                        // No subscriber is left, so the publishing selection is dropped, which
                        // also clears SubscribingLink and SelectedDevice.
                        PublishingLink = null;
                    }
                    else
                    {
                        SelectedDevice = subscribingSameDevice.Device;
                    }
                }
            }
        }

        private void LinkControl_OnPreviewLinkAdding(object sender, LinkAddingEventArgs e)
        {
            var linkAllowed = false;
            // Default reason, kept when the publisher itself cannot create a publishing link.
            var overlayToolTipMessage = "Publisher has 0 remaining links";
            // A read-only network rejects every drag before any capability check.
            if (Network != null && Network.IsReadOnly)
            {
                e.Tooltip = "Links can not be created whilst communication is active to devices in the project.";
                e.Cancel = true;
                return;
            }

            if (e.Publisher.LinkableDevice == null)
            {
                overlayToolTipMessage = "The selected device can not have links created.";
            }
            else
            {
                // True when either a non-synchronous or a synchronous publishing link can be
                // created.
                var canPublisherCreatePubLink = CanCreateLink(e.Publisher.LinkableDevice.ReadModel, LinkDirection.Publish);
                if (canPublisherCreatePubLink)
                {
                    // Every subscriber must have a linkable device and be able to subscribe.
                    // Otherwise a matching reason is chosen.
                    if (e.Subscribers.Any(s => s.LinkableDevice == null))
                    {
                        overlayToolTipMessage = "The selected device can not subscribe to the link.";
                    }
                    else if (e.Subscribers.All(subscriber => CanCreateLink(subscriber.LinkableDevice.ReadModel, LinkDirection.Subscribe)))
                    {
                        //Only 1 coupler is allowed in the link.
                        if (e.Publisher.LinkableDevice.Capabilities.SupportCanOpenIndexMappings)
                        {
                            // Rejected when the publisher and at least one subscriber both support
                            // CANopen index mappings.
                            if (e.Subscribers.Any(s => s.LinkableDevice != null && s.LinkableDevice.Capabilities.SupportCanOpenIndexMappings))
                            {
                                overlayToolTipMessage = "Only 1 RTMoE coupler can be included in a link.";
                                // linkAllowed is still false here, so Cancel is true and the
                                // coupler message becomes the tooltip.
                                e.Cancel = !linkAllowed;
                                if (e.Cancel)
                                {
                                    e.Tooltip = overlayToolTipMessage;
                                }

                                return;
                            }
                        }

                        linkAllowed = true;
                    }
                    else
                    {
                        overlayToolTipMessage = "Subscriber has 0 remaining links";
                    }
                }
            }

            // The tooltip is set only when the link is refused.
            e.Cancel = !linkAllowed;
            if (e.Cancel)
            {
                e.Tooltip = overlayToolTipMessage;
            }
        }

        private void LinkControl_OnLinkAdding(object sender, LinkAddingEventArgs e)
        {
            // Does nothing without a publisher device. Subscribers without a linkable device are
            // silently dropped from the overlay.
            if (e.Publisher != null && e.Publisher.LinkableDevice != null)
            {
                OverlayControl.Publisher = e.Publisher.LinkableDevice;

                OverlayControl.Subscribers = e.Subscribers
                    .Where(subscriber => subscriber.LinkableDevice != null)
                    .Select(subscriber => subscriber.LinkableDevice)
                    .ToList();

                // Section is passed to the overlay only when both Network and Section are set.
                if (Network != null && Section != null)
                {
                    OverlayControl.Section = Section;
                }

                // Clears AllPublishingLinks and PublishingLink before the overlay is shown.
                ClearSelection();
                OverlayControl.Visibility = Visibility.Visible;
            }
        }

        private void LinkControl_OnDeletingLink(object sender, DeletingLinkEventArgs e)
        {
            // Deletion is ignored while the network is read-only.
            if (Network != null && Network.IsReadOnly)
            {
                return;
            }

            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                // Links are matched across devices by the publishing link's LinkId. Each
                // subscriber's first link with that id is removed.
                var linkId = e.Link.PublishLink.LinkId;
                foreach (var linkDevice in e.Link.Subscribers)
                {
                    var link = linkDevice.LinkableDevice.Links.FirstOrDefault(l => l.LinkId == linkId);
                    if (link != null)
                    {
                        // Saved, then removed inside its own compound undo action, one per
                        // subscriber. The finally block ends the action even if RemoveObject
                        // throws.
                        link.Save();
                        var undoManager = SystemInstances.ObjectMgr.GetUndoManager(SystemInstances.Engine.Projects.PrimaryProject.Handle);
                        try
                        {
                            undoManager.BeginCompoundAction("Removing Link");
                            SystemInstances.ObjectMgr.RemoveObject(link.MetaObject.ProjectHandle, link.MetaObject.ObjectGuid);
                        }
                        finally
                        {
                            undoManager.EndCompoundAction();
                        }
                    }
                }

                ClearSelection();
            }
        }

        private void LinkControl_OnDeviceDoubleClicked(object sender, DeviceEventArgs e)
        {
        }

        /// <summary>
        /// Determines if we can create a link with the specified device
        /// </summary>
        /// <param name="device">The device to create the link with</param>
        /// <param name="direction">The direction of the link</param>
        /// <returns>True if we can create a link, false otherwise</returns>
        private static bool CanCreateLink(OfflineCyclicData.Devices.ILinkDevice device, LinkDirection direction)
        {
            // NonSynchronous is checked first, and the Synchronous check runs only if it fails.
            return CyclicSysInstances.LinkManager.CanCreate(device, direction, LinkType.NonSynchronous) ||
                CyclicSysInstances.LinkManager.CanCreate(device, direction, LinkType.Synchronous);
        }

        /// <summary>
        /// Clears all the subscribing devices
        /// </summary>
        private void ClearSubscribingDevices()
        {
            // Returns early when the collection is null.
            if (SubscribingDevices == null)
            {
                return;
            }

            foreach (var subscribingDevice in SubscribingDevices)
            {
                // Unhooked before disposal, so a disposed device cannot reach the handler.
                subscribingDevice.PropertyChanged -= OnSubscribingDevicePropertyChanged;
                subscribingDevice.Dispose();
            }

            SubscribingDevices.Clear();
        }

        /// <summary>
        /// Clears the selection
        /// </summary>
        private void ClearSelection()
        {
            AllPublishingLinks.Clear();
            // Cleared after the list. The PublishingLink setter also resets SubscribingLink and
            // SelectedDevice and pushes null to the subscribing devices.
            PublishingLink = null;
        }

        /// <summary>
        /// Finds a link by its unique id
        /// </summary>
        private CyclicLinkViewModel FindLinkById(Guid guid)
        {
            // Searches devices in order, looking at the ethernet links first and then the option
            // links. Returns the first link whose ObjectGuid matches, or null.
            foreach (var device in FilteredDevices)
            {
                if (device.FittedEthernet != null)
                {
                    foreach (var link in device.FittedEthernet.Links.Where(link => link.MetaObject.ObjectGuid == guid))
                    {
                        return link;
                    }
                }

                // The option is paired with each link, but only the link is returned.
                foreach (var link in device.Options.SelectMany(option => option.Links, (option, link) => new { option, link }).Where
                    (a => a.link.MetaObject.ObjectGuid == guid))
                {
                    return link.link;
                }
            }

            return null;
        }

        /// <summary>
        /// Refresh links based on the selection path.
        /// </summary>
        private void RefreshLinks()
        {
            // Redraws the link control even when no section is set.
            LinkControl?.Refresh();

            var sectionGuid = Section?.MetaObject?.ObjectGuid;
            if (sectionGuid == null)
            {
                return;
            }

            // Guid saved by the PublishingLink setter for this section.
            var subscribingGuid = OptionManager.GetLastSelectedLinkGuid(sectionGuid.Value);
            if (subscribingGuid != Guid.Empty)
            {
                // A guid with no matching link sets null, which clears AllPublishingLinks and
                // PublishingLink if something else was selected.
                LinkControlSelectedItem = FindLinkById(subscribingGuid);
            }
        }

        /// <summary>
        /// Updates the availability of the monitoring tab.There are no monitoring values so an Online type monitoring 
        /// panel is not included
        /// </summary>
        private void UpdateMonitoringTab()
        {
            if (Network == null)
            {
                return;
            }

            var olmPanel = GetOnlineMonitoringPanel();
            if (Network.IsMonitoring)
            {
                // The panel is created only once per monitoring session. Its binding path is
                // resolved against the inherited DataContext, which is this tab.
                if (olmPanel == null)
                {
                    olmPanel = new OnlineMonitoringPanel(Network, SelectedSubscribingDevice, this);
                    var binding = new Binding("SelectedSubscribingDevice");
                    olmPanel.SetBinding(NetworkLinkTabItem.SelectedSubscribingDeviceProperty, binding);
                    LinkDetailsTabControl.Items.Add(olmPanel);
                }

                // Activated and focused each time this runs while monitoring, whether or not the
                // panel is new.
                olmPanel.Active(true);
                olmPanel.Focus();
            }
            else
            {
                if (olmPanel != null)
                {
                    // Deactivated before removal. Selection then returns to the first details tab.
                    olmPanel.Active(false);
                    LinkDetailsTabControl.Items.Remove(olmPanel);
                    LinkDetailsTabControl.SelectedIndex = 0;
                }
            }
        }

        private OnlineMonitoringPanel GetOnlineMonitoringPanel()
        {
            // Returns the first monitoring panel among the details tabs, or null.
            return LinkDetailsTabControl.Items.OfType<OnlineMonitoringPanel>().ToList().FirstOrDefault();
        }

        /// <summary>
        /// Implementer must clean up resources
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // Runs before ClearSubscribingDevices, so null is pushed to the subscribing devices
            // while they are still undisposed.
            ClearSelection();

            ClearSubscribingDevices();

            if (LinkControl != null)
            {
                LinkControl.Dispose();
                // Nulled after disposal, so later checks for LinkControl see no control.
                LinkControl = null;
            }
        }

        /// <summary>
        /// We need to refresh the links when the overlay control's visibility is hidden.
        /// We need to do this, because topologies can be added to single-port module.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data.</param>
        private void OverlayControl_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The event fires on every visibility change, and only the transition to hidden
            // refreshes the link control.
            if (OverlayControl != null && !OverlayControl.IsVisible)
            {
                LinkControl.Refresh();
            }
        }
    }
}
