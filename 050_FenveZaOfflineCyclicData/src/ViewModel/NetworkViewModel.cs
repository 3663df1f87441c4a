/*
 * Presents one network object as a set of section tabs and the link devices that can be placed in
 * them. Init loads every child object whose type implements ISection into a wrapper, rebuilds the
 * top-level device list, then opens a tab per section, or creates a default section holding every
 * link device when there is none, and reselects the last section stored in the options. Save and
 * Reload pass down to each device and section. Monitoring turns the shared monitor manager on and
 * off and keeps one cached monitor per type and object. While monitoring is on, or an application
 * is logged in, the view is read-only. The constructor only stores the handle and guid, so Init
 * must run before Sections, LinkDevices or the commands are used.
 */
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.WPF;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.Options;
using FenveZa.OfflineCyclicData.Sections;
using FenveZa.OfflineCyclicData.Tabs;
using FenveZa.OfflineCyclicData.Utils;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.ElreVia.Comms.Trips;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    public class NetworkViewModel : WrappedObjectViewModelBase
    {
        /// <summary>
        /// Cached metadata for the network object; the delete command sets it back to null so the
        /// next MetaObject read fetches it again.
        /// </summary>
        private IMetaObject _meta;
        private int _handle;
        private Guid _objectGuid;

        /// <summary>
        /// Upper bound checked by the add command; at 10 sections a new one can no longer be
        /// created.
        /// </summary>
        private const int MaxSections = 10;

        private bool _isReadOnly;
        private bool _isMonitoring;
        private TopLevelTab _selectedTopLevelTab;

        private DelegateCommand _addNewCommand;
        private DelegateCommand _deleteCommand;

        /// <summary>
        /// Replaced as a whole on each Init; LoadSections disposes the previous wrappers before
        /// building the new collection.
        /// </summary>
        private ObservableCollection<SectionObjectWrapper> _sections;
        private ObservableCollection<DeviceObjectWrapper> _topLevelDevices;

        /// <summary>
        /// Gets whether the current user is allowed to edit
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;

            // Only UpdateOnlineStatus writes this, and a change event is raised only when the
            // value actually flips.
            private set
            {
                if (_isReadOnly == value)
                {
                    return;
                }

                _isReadOnly = value;

                OnPropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Gets or sets whether monitoring should be active
        /// </summary>
        public bool IsMonitoring
        {
            get => _isMonitoring;

            set
            {
                if (_isMonitoring == value)
                {
                    return;
                }

                // The field is set before UpdateOnlineStatus because that method reads
                // IsMonitoring; in the other order IsReadOnly would still reflect the old state.
                _isMonitoring = value;
                if (_isMonitoring)
                {
                    // A 250 ms interval is passed to the shared monitor manager when monitoring
                    // begins.
                    CyclicSysInstances.MonitorManager.StartMonitoring(TimeSpan.FromMilliseconds(250));
                }
                else
                {
                    // Emptying the cache makes GetMonitor request fresh monitors after the next
                    // start, instead of handing back ones from the stopped session.
                    _monitors.Clear();
                    CyclicSysInstances.MonitorManager.StopMonitoring();
                }

                UpdateOnlineStatus();

                OnPropertyChanged("IsMonitoring");
            }
        }

        /// <summary>
        /// Gets all top level devices in the tree.
        /// </summary>
        public ObservableCollection<DeviceObjectWrapper> TopLevelDevices
        {
            get => _topLevelDevices;

            private set
            {
                if (_topLevelDevices == value)
                {
                    return;
                }

                _topLevelDevices = value;

                OnPropertyChanged("TopLevelDevices");
            }
        }

        /// <summary>
        /// Gets all the link devices in the tree.
        /// </summary>
        public IEnumerable<LinkDeviceWrapper> LinkDevices
        {
            get
            {
                // A new list is built on every read, so callers get a snapshot, not a live
                // collection. For each top-level device the fitted Ethernet device comes first, if
                // present, followed by its options; one device with Ethernet and two options
                // yields three entries.
                var allDevices = new List<LinkDeviceWrapper>();
                foreach (var dev in TopLevelDevices)
                {
                    if (dev.FittedEthernet != null)
                    {
                        allDevices.Add(dev.FittedEthernet);
                    }

                    allDevices.AddRange(dev.Options);
                }
                return allDevices;
            }
        }

        /// <summary>
        /// Gets all the sections in the project
        /// </summary>
        public ObservableCollection<SectionObjectWrapper> Sections
        {
            get => _sections;
        }

        /// <summary>
        /// Gets top level tabs (one per section)
        /// </summary>
        public ObservableCollection<TopLevelTab> TopLevelTabs { get; private set; }

        /// <summary>
        /// Gets or sets which top level tab (i.e. which section) is currently selected
        /// </summary>
        public TopLevelTab SelectedTab
        {
            get => _selectedTopLevelTab;

            set
            {
                // object.Equals also covers null on either side, so setting null twice raises no
                // event.
                if (object.Equals(value, _selectedTopLevelTab))
                {
                    return;
                }

                // The last section is stored only when the tab, its section and its metadata all
                // exist; selecting null leaves the stored section unchanged.
                _selectedTopLevelTab = value;

                // Update the config to use the last section that was showing
                if (_selectedTopLevelTab != null && _selectedTopLevelTab.Section != null &&
                    _selectedTopLevelTab.Section.MetaObject != null)
                    OptionManager.SetLastSection(_selectedTopLevelTab.Section.MetaObject.ObjectGuid);

                OnPropertyChanged("SelectedTab");
            }
        }

        /// <summary>
        /// Gets the command invoked when the new button has been clicked
        /// </summary>
        public ICommand AddNewCommand
        {
            // The command is created on first access, and that same instance is returned
            // afterwards.
            get => _addNewCommand ?? (_addNewCommand = new DelegateCommand(OnAddNewCommandExecuted, OnAddNewCommandCanExecute));
        }

        /// <summary>
        /// Gets the command invoked when the delete button has been clicked
        /// </summary>
        public ICommand DeleteCommand
        {
            get => _deleteCommand ?? (_deleteCommand = new DelegateCommand(OnDeleteCommandExecuted, OnDeleteCommandCanExecute));
        }

        public NetworkViewModel(int handle, Guid objectGuid)
        {
            _handle = handle;
            _objectGuid = objectGuid;

            TopLevelTabs = new ObservableCollection<TopLevelTab>();
            // The monitor cache is created here so GetMonitor and the IsMonitoring setter can use
            // it before Init runs.
            _monitors = new Dictionary<Tuple<Type, Guid>, object>();
        }

        /// <summary>
        /// The order matters: sections are loaded first because the default-section check and tab
        /// creation read them, and old tabs and devices are disposed before their replacements are
        /// built. The delete command calls this again to rebuild the whole view.
        /// </summary>
        internal void Init()
        {
            //Load Sections
            _sections = LoadSections();

            //Clear Tabs
            foreach (var tab in TopLevelTabs)
            {
                tab.Dispose();
            }
            TopLevelTabs.Clear();

            //Clear Old Devices
            if (TopLevelDevices != null)
            {
                foreach (var dev in TopLevelDevices)
                {
                    dev.Dispose();
                }
            }
            TopLevelDevices = ViewModelObjectHelper.BuildProjectDeviceList(this);

            //create Guis
            if (!Sections.Any()) //New Configuration
            {
                //Create the default section for backwards compatibility.
                var section = CreateSection("DefaultSection");
                // CreateSection has already added the new wrapper to Sections, which was empty, so
                // Sections.First() below is that same section.
                if (section != null)
                {
                    var sectionViewModel = new SectionViewModel(Sections.First());

                    //Add Devices to section by default
                    foreach (var link in LinkDevices)
                    {
                        // A new configuration starts with every link device placed in the default
                        // section.
                        sectionViewModel.AddDevice(link.MetaObject.ObjectGuid);
                    }

                    //Add Tab for new section
                    AddTab(new SectionTabView(sectionViewModel));
                }
            }
            else //Open Existing Configuration(s)
            {
                //Add a tab for each existing section
                foreach (var section in Sections)
                {
                    SectionViewModel vm = new SectionViewModel(section);

                    AddTab(new SectionTabView(vm));
                }
            }

            //Select a tab
            var lastTab = TopLevelTabs.FirstOrDefault(tlt => tlt.Section.MetaObject.ObjectGuid == OptionManager.GetLastSection());
            // Falls back to the last tab when no tab matches the stored section guid, and to null
            // when there are no tabs.
            SelectedTab = lastTab ?? TopLevelTabs.LastOrDefault();

            // Read-only state is recomputed after the rebuild so the new tabs pick it up.
            UpdateOnlineStatus();  
        }


        /// <summary>
        /// Helper method for getting an ILinkDevice from an IObject using the meta object.
        /// </summary>
        /// <param name="meta">The IMetaObject.</param>
        /// <returns>The ILinkDevice.</returns>
        internal LinkDeviceWrapper GetWrappedDevice(IMetaObject meta)
        {
            if (meta == null)
            {
                return null;
            }

            // A device matches only when both its project handle and object guid equal the given
            // ones; otherwise null is returned. LinkDevices is rebuilt for this lookup.
            return LinkDevices.FirstOrDefault(device => device.MetaObject != null && 
                                 device.MetaObject.ProjectHandle == meta.ProjectHandle &&
                                 device.MetaObject.ObjectGuid == meta.ObjectGuid);
        }

        private ObservableCollection<SectionObjectWrapper> LoadSections()
        {
            if (_sections != null)
            {
                foreach (var section in _sections)
                {
                    section.Dispose();
                }
            }

            var sections = new ObservableCollection<SectionObjectWrapper>();
            // Each child of the network object is read as a stub, and only children whose type
            // implements ISection become section wrappers; all other children are skipped.
            foreach (var guid in MetaObject.SubObjectGuids)
            {
                var meta = SystemInstances.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guid);
                if (typeof(ISection).IsAssignableFrom(meta.ObjectType))
                {
                    sections.Add(new SectionObjectWrapper(meta.ProjectHandle, meta.ObjectGuid));
                }
            }
            return sections;
        }

        public void Save(bool commit)
        {
            // The network object itself is written only when it is flagged for modification, but
            // devices and sections are always asked to save.
            if (MetaObject.IsToModify)
            {
                SystemInstances.ObjectMgr.SetObject(MetaObject, commit, this);
            }

            if (TopLevelDevices != null)
            {
                foreach (var dev in TopLevelDevices)
                {
                    dev.Save(commit);
                }
            }

            if (Sections != null)
            {
                foreach (var sec in Sections)
                {
                    sec.Save(commit);
                }
            }
        }

        public void Reload()
        {
            if (TopLevelDevices != null)
            {
                foreach (var dev in TopLevelDevices)
                {
                    dev.Reload();
                }
            }

            if (Sections != null)
            {
                foreach (var sec in Sections)
                {
                    sec.Reload();
                }
            }
        }

        public override string DisplayName
        {
            get => MetaObject.Name;
        }

        private static bool IsApplicationLoggedIn()
        {
            // Returns true as soon as one online application object reports it is logged in; false
            // when none do or none exist.
            foreach (IMetaObjectStub app in ProjectHelper.FindAllMetaObjects<IOnlineApplicationObject>())
            {
                IOnlineApplication online = SystemInstances.OnlineMgr.GetApplication(app.ObjectGuid);
                if (online != null && online.IsLoggedIn)
                {
                    return true;
                }
            }
            return false;
        }

        private void AddTab(TopLevelTab tab)
        {
            if (tab == null)
            {
                throw new ArgumentNullException("tab");
            }

            TopLevelTabs.Add(tab);
            // The back reference is set after the tab has been added to the collection.
            tab.Network = this;
        }

        private SectionObjectWrapper CreateSection(string sectionName)
        {
            // The section object is created through the component manager using a fixed type guid.
            var newSection = ComponentManager.Singleton.TryCreateInstance<ISection>(new Guid("{1724BED7-B347-4A13-9402-4C0C3CB2BEA3}"));

            //Check for a unique name
            var count = 0;
            var temp = sectionName;
            // The name is made unique by appending a counter that starts at 0. With "Section" and
            // "Section0" already present, the loop tries "Section0", then settles on "Section1".
            while (Sections.Any(s => s.MetaObject.Name == temp))
            {
                temp = string.Format("{0}{1}", sectionName, count);
                count++;
            }

            //Create new
            var sectionGuid = SystemInstances.ObjectMgr.AddObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid,
                Guid.NewGuid(), (IObject)newSection, temp, -1);
            var section = new SectionObjectWrapper(MetaObject.ProjectHandle, sectionGuid);
            // Adding the wrapper right away means later name checks and the MaxSections limit both
            // count it.
            Sections.Add(section);
            return section;
        }

        #region Commands

        private bool OnAddNewCommandCanExecute(object obj)
        {
            return Sections.Count < MaxSections;
        }

        private void OnAddNewCommandExecuted(object obj)
        {
            var section = CreateSection("Section");
            if (section != null)
            {
                AddTab(new SectionTabView(new SectionViewModel(section)));
            }
        }

        private bool OnDeleteCommandCanExecute(object obj)
        {
            // Requires more than one tab, so the last remaining section can never be deleted.
            return TopLevelTabs != null && TopLevelTabs.Count > 1;
        }

        private void OnDeleteCommandExecuted(object obj)
        {
            // The command parameter must be a TopLevelTab; anything else makes the command do
            // nothing.
            var tab = obj as TopLevelTab;
            if (tab != null)
            {
                // Pending changes are committed before the section is removed. Clearing _meta
                // makes Init see the network's updated child list, and Reload then refreshes the
                // devices and sections.
                Save(true);
                SystemInstances.ObjectMgr.RemoveObject(tab.Section.MetaObject.ProjectHandle, tab.Section.MetaObject.ObjectGuid);
                _meta = null;

                //this forces a reload of the gui.
                Init();
                Reload();
            }
        }

        #endregion

        #region Monitoring

        private Dictionary<Tuple<Type, Guid>, Object> _monitors;

        internal TMonitor GetMonitor<TMonitor>(IMetaObject meta) where TMonitor : class
        {
            // The key pairs the monitor type with the object guid, so one object can hold monitors
            // of several types at once.
            var key = Tuple.Create(typeof(TMonitor), meta.ObjectGuid);
            if (_monitors.ContainsKey(key))
            {
                return (TMonitor)_monitors[key];
            }

            var monitor = CyclicSysInstances.MonitorManager.RequestMonitor<TMonitor>(meta);
            // A null monitor is not cached, so the next call asks the manager again; null is still
            // returned to the caller.
            if (monitor != null)
            {
                _monitors.Add(key, monitor);
            }

            var trip = monitor as ITripManager;
            if (trip != null)
            {
                // Trip managers are started only when first requested; later calls return the
                // cached instance without starting it again.
                trip.StartMonitoring();
            }

            return monitor;
        }

        internal void UpdateOnlineStatus()
        {
            // Editing is blocked while monitoring runs or while any application is logged in.
            IsReadOnly = IsMonitoring || ProjectHelper.IsAnyApplicationLoggedIn();
        }

        #endregion

        #region Link Management

        internal void RemoveDeviceFromSection(LinkDeviceViewModel device, Guid sectionGuid)
        {
            //Find all the device's links in the specified section, and delete them
            foreach (var link in device.Links.Where((l => l.SectionId == sectionGuid)).ToList())
            {
                // Links that no longer exist in the object manager are skipped rather than removed
                // a second time.
                if (link.MetaObject != null &&
                    SystemInstances.ObjectMgr.ExistsObject(link.MetaObject.ProjectHandle, link.MetaObject.ObjectGuid))
                {
                    SystemInstances.ObjectMgr.RemoveObject(link.MetaObject.ProjectHandle, link.MetaObject.ObjectGuid);
                }
            }
        }

        internal void RemoveSectionLinks(Guid sectionId)
        {
            //Delete all the links in this section
            foreach (var dev in CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices())
            {
                foreach (var link in CyclicLinkHelper.GetLinks(dev).Where(l => l.SectionId == sectionId).ToList())
                {
                    var linkMeta = ((IObject)link).MetaObject;
                    if (SystemInstances.ObjectMgr.ExistsObject(linkMeta.ProjectHandle, linkMeta.ObjectGuid))
                    {
                        SystemInstances.ObjectMgr.RemoveObject(linkMeta.ProjectHandle, linkMeta.ObjectGuid);
                    }
                }
            }
        }

        #endregion

        public override IMetaObject MetaObject
        {
            // Fetched on first access and again after the delete command resets _meta.
            get => _meta ?? (_meta = SystemInstances.ObjectMgr.GetObjectToRead(_handle, _objectGuid));
        }

        public override void Dispose()
        {
            base.Dispose();

            // The shared monitor manager is stopped only if this view started monitoring.
            if (IsMonitoring)
            {
                CyclicSysInstances.MonitorManager.StopMonitoring();
            }
            
            if (_sections != null)
            {
                foreach (var section in _sections)
                {
                    section.Dispose();
                }
            }

            foreach (var tab in TopLevelTabs)
            {
                tab.Dispose();
            }
            TopLevelTabs.Clear();

            if (TopLevelDevices != null)
            {
                foreach (var dev in TopLevelDevices)
                {
                    dev.Dispose();
                }

                TopLevelDevices.Clear();
            }
        }
    }
}
