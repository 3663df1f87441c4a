/*
 * Collects the settings for a new link from one publishing device to a set of subscribing devices,
 * and creates that link when the Create command runs. Assigning Publisher or Subscribers runs
 * OnDeviceChanged. Once both are set, it decides whether a sync or a cyclic link is allowed,
 * narrows the mapping and transmit-rate limits to what every device supports, and takes a default
 * transport address from the first subscriber. Assigning Section copies the section's sample
 * period and mapping count in when they fit those limits. The panel is its own DataContext, so
 * each property setter raises PropertyChanged for the XAML bindings. CreateLinks picks a link id,
 * creates the publisher link, then creates one subscriber link per device and copies the handler
 * settings from the section.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.MessageService;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.WPF;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Handlers;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs.Panels
{
    /// <summary>
    /// Interaction logic for NewLinkPanel.xaml
    /// </summary>
    public partial class NewLinkPanel : UserControl, INotifyPropertyChanged
    {
        #region Dependency Properties
        /// <summary>
        /// Publisher and Subscribers share the OnDeviceChanged callback, so the link options are
        /// recomputed whichever one is assigned, but only once both are non-null.
        /// </summary>
        public static readonly DependencyProperty PublisherProperty = DependencyProperty.Register("Publisher",
             typeof(LinkDeviceViewModel), typeof(NewLinkPanel), new PropertyMetadata(null, OnDeviceChanged));

        public LinkDeviceViewModel Publisher
        {
            get { return (LinkDeviceViewModel)GetValue(PublisherProperty); }
            set { SetValue(PublisherProperty, value); }
        }

        /// <summary>
        /// The subscriber sequence is enumerated many times per update, and its first element
        /// supplies the default transport address.
        /// </summary>
        public static readonly DependencyProperty SubscribersProperty =
            DependencyProperty.Register("Subscribers", typeof(IEnumerable<LinkDeviceViewModel>), typeof(NewLinkPanel),
                                        new PropertyMetadata(null, OnDeviceChanged));

        public IEnumerable<LinkDeviceViewModel> Subscribers
        {
            get { return (IEnumerable<LinkDeviceViewModel>)GetValue(SubscribersProperty); }
            set { SetValue(SubscribersProperty, value); }
        }

        /// <summary>
        /// A new Section only re-runs UpdateValuesFromSection. The capability limits stay as they
        /// were last computed from the devices.
        /// </summary>
        public static readonly DependencyProperty SectionProperty = DependencyProperty.Register("Section",
            typeof(SectionViewModel), typeof(NewLinkPanel), new PropertyMetadata(null, OnSectionChanged));

        public SectionViewModel Section
        {
            get { return (SectionViewModel)GetValue(SectionProperty); }
            set { SetValue(SectionProperty, value); }
        }
        #endregion

        private DelegateCommand _createCommand;

        public ICommand CreateCommand
        {
            get
            {
                // The command is built on first access and then cached, so every binding gets the
                // same instance. Its can-execute callback is OnCanCreateCommandExecute.
                return this._createCommand ?? (this._createCommand = new DelegateCommand(this.OnCreateCommandExecute,
                                                                                         this.OnCanCreateCommandExecute));
            }
        }

        private DelegateCommand _cancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                return this._cancelCommand ?? (this._cancelCommand = new DelegateCommand(this.OnCancelCommandExecute));
            }
        }

        /// <summary>
        /// Set only from the first subscriber's RtInterfaceAddress when Subscribers changes; the
        /// private setter keeps bindings from writing it.
        /// </summary>
        private IPAddress _defaultAddress;

        public IPAddress DefaultAddress
        {
            get
            {
                return _defaultAddress;
            }
            private set
            {
                if(Equals(this._defaultAddress, value))
                {
                    return;
                }
                this._defaultAddress = value;
                this.OnPropertyChanged("DefaultAddress");
            }
        }

        /// <summary>
        /// True when the publisher or any subscriber is an easy-mode device. CreateLinks then uses
        /// the LinkId the user entered instead of drawing one from the id pool.
        /// </summary>
        private bool _isEasyMode;

        public bool IsEasyMode
        {
            get { return this._isEasyMode; }
            private set
            {
                if(this._isEasyMode == value)
                {
                    return;
                }
                this._isEasyMode = value;
                this.OnPropertyChanged("IsEasyMode");
            }
        }

        /// <summary>
        /// Used only in easy mode. UpdatePossibleLinkInfo fills in the lowest free id, and
        /// CreateLinks refuses the id if any existing link already has it.
        /// </summary>
        private int _linkId;

        public int LinkId
        {
            get { return this._linkId; }
            set
            {
                if(this._linkId == value)
                {
                    return;
                }
                this._linkId = value;
                this.OnPropertyChanged("LinkId");
            }
        }

        private IPAddress _transportAddress;

        public IPAddress TransportAddress
        {
            get { return this._transportAddress; }
            set
            {
                if(Equals(this._transportAddress, value))
                {
                    return;
                }
                this._transportAddress = value;
                this.OnPropertyChanged("TransportAddress");
            }
        }

        /// <summary>
        /// The smallest MappingsPerLink among the publisher and all subscribers for the selected
        /// link type, so no device is given more mappings than it accepts.
        /// </summary>
        private int _maxMappings;

        public int MaxMappings
        {
            get { return this._maxMappings; }
            set
            {
                if(this._maxMappings == value)
                {
                    return;
                }
                this._maxMappings = value;
                this.OnPropertyChanged("MaxMappings");
            }
        }

        /// <summary>
        /// Defaults to 3, or to 0 when IecObjectMapping is true. A section's non-empty mapping
        /// count replaces it when that count is between 1 and MaxMappings.
        /// </summary>
        private int _noOfMappings;

        public int NoOfMappings
        {
            get { return this._noOfMappings; }
            set
            {
                if(this._noOfMappings == value)
                {
                    return;
                }
                this._noOfMappings = value;
                this.OnPropertyChanged("NoOfMappings");
            }
        }

        /// <summary>
        /// Starts at the publisher's default sample period for the selected link type. The
        /// section's sample period replaces it only when that period lies within the minimum and
        /// maximum.
        /// </summary>
        private long _transmitRate;

        public long TransmitRate
        {
            get { return this._transmitRate; }
            set
            {
                if(this._transmitRate == value)
                {
                    return;
                }
                this._transmitRate = value;
                this.OnPropertyChanged("TransmitRate");
            }
        }

        /// <summary>
        /// The largest MinSamplePeriod across the devices. Example: a publisher allowing
        /// 1000..100000 and a subscriber allowing 2000..50000 give a minimum of 2000 and a maximum
        /// of 50000.
        /// </summary>
        private long _minimumTransmitRate;

        public long MinimumTransmitRate
        {
            get { return this._minimumTransmitRate; }
            private set
            {
                if(this._minimumTransmitRate == value)
                {
                    return;
                }
                this._minimumTransmitRate = value;
                this.OnPropertyChanged("MinimumTransmitRate");
            }
        }

        /// <summary>
        /// The smallest MaxSamplePeriod across the devices, so together with the minimum it is the
        /// range every device accepts.
        /// </summary>
        private long _maximumTransmitRate;

        public long MaximumTransmitRate
        {
            get { return this._maximumTransmitRate; }
            private set
            {
                if(this._maximumTransmitRate == value)
                {
                    return;
                }
                this._maximumTransmitRate = value;
                this.OnPropertyChanged("MaximumTransmitRate");
            }
        }

        /// <summary>
        /// The publisher's MotionEngineCycleTime for sync links, or a fixed 1000 for cyclic links.
        /// </summary>
        private int _incrementValue;

        public int IncrementValue
        {
            get { return this._incrementValue; }
            private set
            {
                if(this._incrementValue == value)
                {
                    return;
                }
                this._incrementValue = value;
                this.OnPropertyChanged("IncrementValue");
            }
        }

        private bool _canSync;

        public bool CanSync
        {
            get { return this._canSync; }
            set
            {
                // IsSync is assigned before the equality check, so each assignment of CanSync also
                // selects sync (true) or cyclic (false), even when CanSync itself keeps its value.
                this.IsSync = value;
                if(this._canSync == value)
                {
                    return;
                }
                this._canSync = value;
                this.OnPropertyChanged("CanSync");
                
            }
        }

        private bool _canCyclic;

        public bool CanCyclic
        {
            get { return this._canCyclic; }
            set
            {                
                // Writing IsCyclic sets IsSync to the opposite value, so this setter also switches
                // the link type on every assignment.
                this.IsCyclic = value;
                if(this._canCyclic == value)
                {
                    return;
                }
                this._canCyclic = value;
                this.OnPropertyChanged("CanCyclic");                
            }
        }

        private bool _isSync;

        public bool IsSync
        {
            get { return this._isSync; }
            set
            {
                if(this._isSync == value)
                {
                    return;
                }
                this._isSync = value;
                // The limits and defaults depend on the link type, so they are recomputed here.
                // IsCyclic is raised as well because it is derived from IsSync.
                this.UpdatePossibleLinkInfo();
                this.OnPropertyChanged("IsSync");
                this.OnPropertyChanged("IsCyclic");
            }
        }

        /// <summary>
        /// No backing field: IsCyclic is always the negation of IsSync, so exactly one of the two
        /// is true.
        /// </summary>
        public bool IsCyclic
        {
            get { return !this.IsSync; }
            set { this.IsSync = !value; }
        }

        /// <summary>
        /// True only when at least one device supports IEC object mappings and at least one device,
        /// not necessarily the same one, has AutoGvlGeneration or is an easy-mode device. It reads
        /// Publisher and Subscribers directly, so both must be set.
        /// </summary>
        public bool IecObjectMapping
        {
            get
                {
                    bool pubOrSubSupportsObjectMappings = this.Publisher.Capabilities.SupportsIecObjectMappings || this.Subscribers.Any(s => s.Capabilities.SupportsIecObjectMappings);
                    if(pubOrSubSupportsObjectMappings == false)
                    {
                        return false;
                    }

                    bool isEasyMode = this.Publisher.IsEasyModeDevice || this.Subscribers.Any(s => s.IsEasyModeDevice);
                    return this.Publisher.Capabilities.AutoGvlGeneration || this.Subscribers.Any(s => s.Capabilities.AutoGvlGeneration) || isEasyMode;
                }
        }

        /// <summary>
        /// Decides whether a multicast transport address can be offered for the receivers; see
        /// OnDeviceChanged for the rule.
        /// </summary>
        private bool _receiverCanHaveMulticast;

        public bool ReceiverCanHaveMulticast
        {
            get { return _receiverCanHaveMulticast; }
            set
                {
                    if(_receiverCanHaveMulticast == value)
                    {
                        return;
                    }

                    _receiverCanHaveMulticast = value;
                    OnPropertyChanged("ReceiverCanHaveMulticast");
                }
        }

        public NewLinkPanel()
        {
            this.InitializeComponent();
            // The XAML binds to the panel's own properties rather than to an outside view model.
            this.DataContext = this;
        }

        /// <summary>
        /// The order matters. UpdateCanSync assigns CanSync and CanCyclic, which can switch IsSync
        /// and so already recompute the link info. UpdatePossibleLinkInfo then runs again for the
        /// case where IsSync did not change. CheckNoSyncSameDrive runs last so that its veto on
        /// sync is not overwritten.
        /// </summary>
        private static void OnDeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = d as NewLinkPanel;
            if (panel == null)
            {
                return;
            }

            if (panel.Publisher != null && panel.Subscribers != null)
            {
                panel.UpdateCanSync();
                panel.UpdatePossibleLinkInfo();
                panel.CheckNoSyncSameDrive();
            }

            // The address defaults change only when Subscribers is assigned. An empty or null
            // subscriber sequence leaves the previous addresses as they were.
            if(e.Property == SubscribersProperty )
                {
                var subs = e.NewValue as IEnumerable<LinkDeviceViewModel>;
                if(subs != null)
                {
                    var firstSub = subs.FirstOrDefault();
                    if(firstSub != null)
                    {
                        panel.DefaultAddress = firstSub.RtInterfaceAddress;
                        panel.TransportAddress = firstSub.RtInterfaceAddress;
                        // Multicast is allowed when the pool still has a free address and no
                        // subscriber already subscribes to five or more multicast links. Example:
                        // one subscriber holding five multicast subscriptions makes this false.
                        panel.ReceiverCanHaveMulticast = CyclicSysInstances.MulticastAddressPool.AvailableAddresses.Any() && 
                            !panel.Subscribers.Any(sd => sd != null && sd.Links != null && sd.Links.Count(l => l.IsSubscribing && CyclicSysInstances.LinkManager.IsLinkMulticast(l.LinkId)) >= 5);
                    }
                }
            }

            // Raised on every device change because the value depends on both the publisher and
            // the subscribers.
            panel.OnPropertyChanged("IecObjectMapping");
        }

        private static void OnSectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = d as NewLinkPanel;
            if(panel != null)
            {
                panel.UpdateValuesFromSection();
            }
        }

        /// <summary>
        /// Sync links use the section's master period and mappings, and cyclic links use the slave
        /// ones. The sample period is accepted only within the current limits, so
        /// UpdatePossibleLinkInfo calls this after it has set those limits.
        /// </summary>
        private void UpdateValuesFromSection()
        {
            if(this.Section == null)
            {
                return;
            }

            var sampleperiod = this.IsSync
                                   ? this.Section.MasterSamplePeriod
                                   : this.Section.SlavesSamplePeriod;

            // A period of 0 means the section gives no value, and the current TransmitRate stays.
            if(sampleperiod != 0 && sampleperiod >= this.MinimumTransmitRate && sampleperiod <= this.MaximumTransmitRate)
            {
                this.TransmitRate = sampleperiod;
            }

            // The section's active mappings (those not empty) are counted against the per-link limit.
            var noofmappings = this.IsSync
                                   ? this.Section.MasterMappings.Count(m => m.Type != OfflineCyclicData.Links.Mappings.MappingType.Empty)
                                   : this.Section.SlaveMappings.Count(m => m.Type != OfflineCyclicData.Links.Mappings.MappingType.Empty);

            // Example: with MaxMappings 8 and five non-empty section mappings, NoOfMappings
            // becomes 5 (or 0 under IecObjectMapping). A count of 0 or above 8 leaves the current
            // value.
            if(noofmappings != 0 && noofmappings <= this.MaxMappings)
            {
                this.NoOfMappings = this.IecObjectMapping ? 0 : noofmappings;
            }

        }

        /// <summary>
        /// Sync needs three things: LinkManager must allow a sync publisher on the publisher's
        /// model, no other device on the same top-level device may already have a sync link, and
        /// the same two checks must pass for each subscriber. The cyclic check only asks
        /// LinkManager for each device.
        /// </summary>
        private void UpdateCanSync()
        {
            // Check first if we can do a sync link
            var syncLinkPossible = true;

            // If LinkManager refuses a sync publisher, the per-subscriber checks below are skipped
            // entirely.
            if(CyclicSysInstances.LinkManager.CanCreate(this.Publisher.ReadModel, LinkDirection.Publish, LinkType.Synchronous))
            {
                var topLvlDevice = this.Publisher.Parent.MetaObject.ObjectGuid;
                // The publisher itself is excluded, so its own existing links do not block a new
                // sync link.
                var applicableDevice =
                    CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices().Where(d => d.MetaObject.ObjectGuid != this.Publisher.MetaObject.ObjectGuid);

                syncLinkPossible = !SyncDataExchangeOnAttachedDevice(topLvlDevice, applicableDevice);
            }
            else
            {
                syncLinkPossible = false;
            }

            if(syncLinkPossible)
            {
                foreach (var sd in this.Subscribers)
                {
                    if(CyclicSysInstances.LinkManager.CanCreate(sd.ReadModel, LinkDirection.Subscribe, LinkType.Synchronous))
                    {
                        var topLvlDevice = sd.Parent.MetaObject.ObjectGuid;
                        // All selected subscribers are excluded from the devices checked, so only
                        // other devices on the same top-level device count.
                        var applicableDevice = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices().Where(d => this.Subscribers.Any(s => s.ReadModel.MetaObject.ObjectGuid == d.MetaObject.ObjectGuid) == false);

                        syncLinkPossible = !SyncDataExchangeOnAttachedDevice(topLvlDevice, applicableDevice);
                    }
                    else
                    {
                        syncLinkPossible = false;
                    }

                    // The first subscriber that fails ends the search, since one failure already
                    // rules out sync.
                    if(syncLinkPossible == false)
                    {
                        break;
                    }
                }
            }
                        
            // CanSync and CanCyclic each also set the link type, so the later assignment wins.
            // Example: when both are possible, IsSync goes true and then false, so cyclic is
            // selected. When neither is possible, IsSync ends up true.
            this.CanSync = syncLinkPossible;

            var cyclicLinkPossible = CyclicSysInstances.LinkManager.CanCreate(this.Publisher.ReadModel, LinkDirection.Publish, LinkType.NonSynchronous);

            if(cyclicLinkPossible)
            {
                foreach (var sd in this.Subscribers)
                {
                    // Unlike the sync loop, this loop does not stop early, but a single refusal
                    // still leaves cyclicLinkPossible false.
                    if(CyclicSysInstances.LinkManager.CanCreate(sd.ReadModel, LinkDirection.Subscribe, LinkType.NonSynchronous) == false)
                    {
                        cyclicLinkPossible = false;
                    }
                }
            }

            this.CanCyclic = cyclicLinkPossible;
        }

        /// <summary>
        /// Returns true at the first device whose top-level owner matches topLvlDevice and that has
        /// any synchronous link. Returns false for an empty sequence.
        /// </summary>
        private bool SyncDataExchangeOnAttachedDevice(Guid topLvlDevice, IEnumerable<ILinkDevice> applicableDevices)
        {
            bool result = false;
            foreach (var device in applicableDevices)
            {
                var tli = FrameworkObjectHelper.GetParentToRead<IDeviceObject>(device);
                // A slot device is compared by its parent's guid and any other device by its own
                // guid, so a device in a slot counts as part of the device that holds the slot.
                if (tli != null && ((typeof(ISlotDeviceObject).IsAssignableFrom(tli.MetaObject.Object.GetType())) ? tli.MetaObject.ParentObjectGuid : tli.MetaObject.ObjectGuid) == topLvlDevice)
                {
                    var l = CyclicLinkHelper.GetLinks(device);
                    if (l.Any(link => link.LinkType == LinkType.Synchronous))
                    {
                    result=true;
                        break;
                    }
                }
            }
            return result;
        }
        

        /// <summary>
        /// Starts from the publisher's capabilities for the selected link type and narrows them
        /// with each subscriber: minimum up, maximum down, mappings down. It then resets the
        /// defaults, applies any section values and refreshes the easy-mode link id.
        /// </summary>
        private void UpdatePossibleLinkInfo()
        {
            var maximumMappings = this.IsCyclic
                                      ? this.Publisher.ReadModel.DeviceCapabilities.NonSyncCapabilities.MappingsPerLink
                                      : this.Publisher.ReadModel.DeviceCapabilities.SyncCapabilities.MappingsPerLink;

            var increment = this.IsSync
                                ? this.Publisher.ReadModel.DeviceCapabilities.MotionEngineCycleTime
                                : 1000;

            long mintransmitrate;
            long maxtransmitrate;
            // Easy mode becomes true once any device is an easy-mode device, and the loop never
            // resets it to false.
            var easyMode = this.Publisher.IsEasyModeDevice;

            if(this.IsCyclic)
            {
                mintransmitrate = this.Publisher.ReadModel.DeviceCapabilities.NonSyncCapabilities.MinSamplePeriod;
                maxtransmitrate = this.Publisher.ReadModel.DeviceCapabilities.NonSyncCapabilities.MaxSamplePeriod;
            }
            else
            {
                mintransmitrate = this.Publisher.ReadModel.DeviceCapabilities.SyncCapabilities.MinSamplePeriod;
                maxtransmitrate = this.Publisher.ReadModel.DeviceCapabilities.SyncCapabilities.MaxSamplePeriod;
            }

            var samplePeriod = this.IsSync
                                   ? this.Publisher.Capabilities.SyncCapabilities.DefaultSamplePeriod
                                   : this.Publisher.Capabilities.NonSyncCapabilities.DefaultSamplePeriod;

            foreach(var sub in this.Subscribers)
            {
                if(!easyMode)
                {
                    easyMode = sub.IsEasyModeDevice;
                }

                if(this.IsCyclic)
                {
                    if(sub.ReadModel.DeviceCapabilities.NonSyncCapabilities.MinSamplePeriod > mintransmitrate)
                    {
                        mintransmitrate = sub.ReadModel.DeviceCapabilities.NonSyncCapabilities.MinSamplePeriod;
                    }

                    if(sub.ReadModel.DeviceCapabilities.NonSyncCapabilities.MaxSamplePeriod < maxtransmitrate)
                    {
                        maxtransmitrate = sub.ReadModel.DeviceCapabilities.NonSyncCapabilities.MaxSamplePeriod;
                    }

                    if(sub.ReadModel.DeviceCapabilities.NonSyncCapabilities.MappingsPerLink < maximumMappings)
                    {
                        maximumMappings = sub.ReadModel.DeviceCapabilities.NonSyncCapabilities.MappingsPerLink;
                    }
                }
                else
                {
                    if(sub.ReadModel.DeviceCapabilities.SyncCapabilities.MinSamplePeriod > mintransmitrate)
                    {
                        mintransmitrate = sub.ReadModel.DeviceCapabilities.SyncCapabilities.MinSamplePeriod;
                    }

                    if(sub.ReadModel.DeviceCapabilities.SyncCapabilities.MaxSamplePeriod < maxtransmitrate)
                    {
                        maxtransmitrate = sub.ReadModel.DeviceCapabilities.SyncCapabilities.MaxSamplePeriod;
                    }

                    if(sub.ReadModel.DeviceCapabilities.SyncCapabilities.MappingsPerLink < maximumMappings)
                    {
                        maximumMappings = sub.ReadModel.DeviceCapabilities.SyncCapabilities.MappingsPerLink;
                    }
                }
            }

            this.MaxMappings = maximumMappings;
            // The mapping count and transmit rate are reset to the defaults on every recompute,
            // and then UpdateValuesFromSection may override them.
            this.NoOfMappings = this.IecObjectMapping ? 0 : 3;

            this.IncrementValue = Convert.ToInt32(increment);
            this.MinimumTransmitRate = mintransmitrate;
            this.MaximumTransmitRate = maxtransmitrate;
            this.TransmitRate = samplePeriod;
            this.IsEasyMode = easyMode;

            // Runs after the new limits are set so that the section's period and mapping count are
            // checked against them.
            this.UpdateValuesFromSection();

            if(IsEasyMode)
            {
                // In easy mode, each recompute overwrites any id the user typed with the lowest
                // free id.
                LinkId = GetNextLinkId();
            }

            this.OnPropertyChanged("IecObjectMapping");
        }

        /// <summary>
        /// A subscriber sharing the publisher's parent device rules out sync. Because setting
        /// CanSync false also sets IsSync false, cyclic is then selected.
        /// </summary>
        private void CheckNoSyncSameDrive()
        {
            if(this.Subscribers.Any(s =>
            s.Parent.MetaObject.ObjectGuid == this.Publisher.Parent.MetaObject.ObjectGuid))
            {
                this.CanSync = false;
            }
            
        }
        /// <summary>
        /// Gathers the links of every link device and returns the lowest id from 1 to 255 that no
        /// link uses. Example: ids 1, 2 and 4 in use give 3. If every id is taken, it returns 1.
        /// </summary>
        private static int GetNextLinkId()
        {
            var links = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices().SelectMany(d => CyclicLinkHelper.GetLinks(d)).ToList();
            for (int id = 1; id < 256; ++id)
            {
                if (!links.Any(l => l.LinkId == id))
                    {
                    return id;
                }   
            }      
            return 1;
        }

        /// <summary>
        /// Scans the links of every link device for the given id. Used by CreateLinks in easy mode.
        /// </summary>
        private static bool LinkIdInUse(int linkid)
        {	
            var links = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices().SelectMany(d => CyclicLinkHelper.GetLinks(d)).ToList();
            if (links.Any(l => l.LinkId == linkid))
            {
                return true;
            }            
            return false;
        }

        private void OnCancelCommandExecute(object obj)
        {
            // Only hides the panel. The entered values stay in place for the next time it is
            // shown.
            this.Visibility = Visibility.Collapsed;
        }

        private bool OnCanCreateCommandExecute(object obj)
        {
            return true;
        }

        private void OnCreateCommandExecute(object obj)
        {
            // The panel stays visible when CreateLinks returns false, so the user can change the
            // id and try again.
            if(this.CreateLinks())
            {
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                MessageService.Prompt(string.Format("Unable to create the requested link as link Id {0} is currently in use. Please select a different Id and try again.", LinkId), PromptChoice.OK, PromptResult.OK, "LinkIDInUse");
            }
        }

        /// <summary>
        /// Easy mode uses LinkId and fails if that id is taken. Otherwise the id comes from
        /// LinkIdPool. The method returns false before creating anything when there is no Section
        /// or when CreatePublisher returns null.
        /// </summary>
        private bool CreateLinks()
        {
            int linkId;
            if (this.IsEasyMode)
            {
                linkId = LinkId;
                if (LinkIdInUse(linkId))
                {
                    return false;
                }
            }
            else
            {
                linkId = (int)CyclicSysInstances.LinkIdPool.GetNextId();
            }

            if(this.Section == null)
            {
                return false;
            }

            if(IsSync)
            {
                // Only ever set to true here. Creating a cyclic link leaves the section's flag
                // unchanged.
                this.Section.IsSyncSection = true;
            }

            // The publisher link carries the link type, transmit rate, mapping count and the
            // section's guid. Subscriber links are then created against this link.
            var pLink = CyclicSysInstances.LinkManager.CreatePublisher(Publisher.ReadModel, linkId, this.IsSync ? LinkType.Synchronous : LinkType.NonSynchronous, TransmitRate,
                                                                          NoOfMappings,
                                                                          Section.MetaObject.ObjectGuid);

            if(pLink == null)
            {
                return false;
            }

            if(pLink != null)
            {
                // The publisher's link view model is matched by guid, so the transport address is
                // stored and saved only if Publisher.Links already contains the new link.
                var vm = this.Publisher.Links.FirstOrDefault(l => l.MetaObject.ObjectGuid == pLink.MetaObject.ObjectGuid);
                if(vm != null)
                {
                    vm.TransportAddress = this.TransportAddress;
                    vm.Save();
                }
            }

            if(this.Subscribers.Any())
            {
                foreach(var device in this.Subscribers)
                {
					// A subscriber whose link comes back null is skipped without any message. The
					// links already created stay, and the method still returns true.
					var sLink = CyclicSysInstances.LinkManager.CreateSubscriber(device.ReadModel, pLink);
                    if(sLink != null)
                    {
                        var vm = device.Links.FirstOrDefault(l => l.MetaObject.ObjectGuid == sLink.MetaObject.ObjectGuid);
                        if(vm != null)
                        {
                            vm.TransportAddress = this.TransportAddress;

                            if (this.Section != null)
                            {
                                // Sync subscribers copy both the timeout and the late-data handler
                                // from the section. Cyclic links get only a timeout handler:
                                // couplers always clear their outputs (the action the link settings
                                // panel locks a coupler's links to) and raise no event, while other
                                // devices copy the section's cyclic timeout handler.
                                if (IsSync)
                                {
                                    // Sync subscriber links copy both the timeout action and event
                                    // type and the late-data action and event type from the
                                    // section.
                                    vm.TimeoutHandler.Action = this.Section.TimeoutHandler.Action;
                                    vm.TimeoutHandler.EventTask.EventType = this.Section.TimeoutHandler.EventTask.EventType;
                                    vm.LateDataHandler.Action = this.Section.LateDataHandler.Action;
                                    vm.LateDataHandler.EventTask.EventType = this.Section.LateDataHandler.EventTask.EventType;
                                }
                                else if (DeviceTypeHelper.IsCoupler(device.Parent.MetaObject))
                                {
                                    vm.TimeoutHandler.Action = TimeoutAction.ClearOutputs;
                                    vm.TimeoutHandler.EventTask.EventType = HandlersHelper.EventType.NoEvent;
                                }
                                else
                                {
                                    vm.TimeoutHandler.Action = this.Section.CyclicTimeoutHandler.Action;
                                    vm.TimeoutHandler.EventTask.EventType = this.Section.CyclicTimeoutHandler.EventTask.EventType;
                                }
                                vm.Save();
                            }
                        }
                    }
                }
            }

            // In easy mode, a transport address that the pool recognises as multicast is
            // registered through UseAddress after the links are created.
            if(this.IsEasyMode && CyclicSysInstances.MulticastAddressPool.IsMulticastAddress(this.TransportAddress, false))
            {
                CyclicSysInstances.MulticastAddressPool.UseAddress(this.TransportAddress, false);
            }

            return true;
        }
        /// <summary>
        /// Raised by every property setter and by OnDeviceChanged so that the panel's own bindings
        /// refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            var handler = this.PropertyChanged;
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
