/*
 * Wraps a link device wrapper for the editor. Property getters read the wrapper's read object, and
 * setters write its write object and raise change notifications. The constructor builds a
 * CyclicLinkViewModel for each link of the device, keeping only the links that belong to the
 * section when one is given. After that, the wrapper's link collection events keep Links in step
 * with the device. Reload and ethernet-state events re-raise notifications for the properties that
 * depend on the read object. Dispose detaches the collection and reload handlers and disposes
 * every link view model, and Save hands off to the wrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.OfflineCyclicData.Objects;
using _3S.ElreVia.Core.Objects;
using FenveZa.ElreVia.Common.ViewModel;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using System.Collections.ObjectModel;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots;
using System.Collections.Specialized;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.Commands;
using System.Net;
using static FenveZa.OfflineCyclicData.Utils.HandlersHelper;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    public class LinkDeviceViewModel : WrappedObjectViewModelBase
    {
        /// <summary>
        /// Paired read and write objects. Every setter below compares the new value against the
        /// read object and writes it only to the write object.
        /// </summary>
        protected LinkDeviceWrapper Device;

        /// <summary>
        /// Filled on the first read of Capabilities.
        /// </summary>
        private ILinkDeviceCapabilities _capabilites;
        /// <summary>
        /// Used to filter links by section id; null means every link of the device gets a view
        /// model.
        /// </summary>
        private SectionViewModel _section;

        public ILinkDevice ReadModel { get { return Device.ReadObject; } }
        public ILinkDevice WriteModel { get { return Device.WriteObject; } }

        public TopLevelDeviceViewModel Parent { get; set; }

        /// <summary>
        /// False when Capabilities is null, so a device whose capabilities are unknown is never
        /// treated as Ecmp.
        /// </summary>
        public bool IsEasyModeDevice
        {
            get { return Capabilities != null ? Capabilities.DownloadMode == DownloadMode.Ecmp : false; }
        }

        /// <summary>
        /// True only when the device has at least one link view model and its read object is
        /// disabled. It is re-announced on reload and on ethernet state changes.
        /// </summary>
        public bool DisabledWithLinks
        {
            get { return Links.Any() && !ReadModel.Enabled; }
        }
        
        /// <summary>
        /// Takes the device that is the parent of this meta object. If that device does not allow
        /// direct communication, it moves up one more level. It then searches below that device for
        /// an ICTApplication id, and returns Guid.Empty when there is no parent device.
        /// </summary>
        public Guid ApplicationGuid
        {
            get
            {
                var containerDevice = ViewModelObjectHelper.GetReadOnlyParent<IDeviceObject>(MetaObject);
                if (containerDevice != null)
                {
                    if (!containerDevice.AllowsDirectCommunication)
                    {
                        containerDevice = FrameworkObjectHelper.GetParentToRead<IDeviceObject>(containerDevice);
                    }

                    return ProjectHelper.FindObjectIdBelow<ICTApplication>(containerDevice);
                }

                return Guid.Empty;
            }
        }

        public ObservableCollection<CyclicLinkViewModel> Links { get; private set; }

        /// <summary>
        /// Nullable, so null can be set as well as true and false; it starts as false.
        /// </summary>
        private bool? _isSelected = false;
        private bool _canSelect = true;

        /// <summary>
        /// Whether the device is ticked in a list of devices (e.g. as a member of a section).
        /// </summary>
        public virtual bool? IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Whether the user may tick the device in such a list.
        /// </summary>
        public bool CanSelect
        {
            get { return _canSelect; }
            set
            {
                if (_canSelect == value)
                {
                    return;
                }

                _canSelect = value;
                OnPropertyChanged("CanSelect");
            }
        }

        private object _selectedItem;

        /// <summary>
        /// The item of the device that its editor shows selected (e.g. one of its links).
        /// </summary>
        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (Equals(_selectedItem, value))
                {
                    return;
                }

                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public int SlotNumber { get { return Device.SlotNumber; } }

        public ILinkDeviceCapabilities Capabilities
        {
            // Reads DeviceCapabilities once and caches it. A null result is not cached, so the
            // next read asks the read object again.
            get { return _capabilites ?? (_capabilites = ReadModel.DeviceCapabilities); }
        }

        public virtual bool Enabled
        {
            get { return ReadModel.Enabled; }
            set
            {
                if (value == ReadModel.Enabled)
                {
                    return;
                }

                WriteModel.Enabled = value;
                OnPropertyChanged("Enabled");
            }
        }
        
        public virtual bool EthernetEnabled
        {
            get { return ReadModel.EthernetEnabled; }
        }

        public virtual GatewayMode GatewayMode
        {
            get { return ReadModel.GatewayMode; }
            set
            {
                if (value == ReadModel.GatewayMode)
                {
                    return;
                }

                WriteModel.GatewayMode = value;
                OnPropertyChanged("GatewayMode");
            }
        }

        public virtual bool VlanEnabled
        {
            get { return ReadModel.VlanEnabled; }
            set
            {
                if (value.Equals(ReadModel.VlanEnabled))
                {
                    return;
                }

                WriteModel.VlanEnabled = value;
                OnPropertyChanged("VlanEnabled");
            }
        }

        public virtual uint SyncStableWindow
        {
            get { return ReadModel.SyncStableWindow; }
            set
            {
                if (value == ReadModel.SyncStableWindow)
                {
                    return;
                }

                WriteModel.SyncStableWindow = value;
                OnPropertyChanged("SyncStableWindow");
            }
        }

        public virtual uint JitterThreshold
        {
            get { return ReadModel.JitterThreshold; }
            set
            {
                if (value == ReadModel.JitterThreshold)
                {
                    return;
                }

                WriteModel.JitterThreshold = value;
                OnPropertyChanged("JitterThreshold");
            }
        }

        public virtual PreferredSyncMaster PreferedSyncMaster
        {
            get { return ReadModel.PreferedSyncMaster; }
            set
            {
                if (value == ReadModel.PreferedSyncMaster)
                {
                    return;
                }

                WriteModel.PreferedSyncMaster = value;
                OnPropertyChanged("PreferedSyncMaster");
            }
        }

        public virtual IPAddress RtInterfaceAddress
        {
            get { return ReadModel.RtInterfaceAddress; }
            set
            {
                // Object.Equals copes with null on either side, so setting null while the read
                // value is already null returns early.
                if (Object.Equals(value, ReadModel.RtInterfaceAddress))
                {
                    return;
                }

                WriteModel.RtInterfaceAddress = value;
                OnPropertyChanged("RtInterfaceAddress");
            }
        }

        public virtual string FullDeviceName
        {
            get { return ReadModel.FullDevicePathName; }
        }
        
        /// <summary>
        /// A null device throws; a null section is allowed and means the links are not filtered.
        /// </summary>
        public LinkDeviceViewModel(LinkDeviceWrapper device, SectionViewModel section)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            Links = new ObservableCollection<CyclicLinkViewModel>();

            Device = device;
            _section = section;

            foreach (var link in Device.Links)
            {
                if (section != null)
                {
                    // Keeps only links whose SectionId matches the section's object guid, so a
                    // section's view shows just its own links.
                    if (link.ReadObject.SectionId == section.MetaObject.ObjectGuid)
                    {
                        Links.Add(new CyclicLinkViewModel(link, this, _section));
                    }
                }
                else
                {
                    Links.Add(new CyclicLinkViewModel(link, this, null));
                }
            }
            // These subscriptions keep Links and the dependent properties current after
            // construction.
            Device.Links.CollectionChanged += OnLinkCollectionChanged;
            Device.Reloaded += OnDeviceObjectReloaded;
            Device.EthernetStateModified += Device_EthernetStateModified;
        }

        public override IMetaObject MetaObject
        {
            get { return Device.MetaObject; }
        }

        /// <summary>
        /// A meta object with an empty parent guid shows its own name. Otherwise the parent
        /// device's name is used, with the slot appended when that slot number is positive: a
        /// parent named "Drive" in slot 2 gives "Drive (slot 2)". With no meta object or no parent
        /// device the result is "Unknown".
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (MetaObject != null)
                {
                    if (MetaObject.ParentObjectGuid == Guid.Empty)
                    {
                        return MetaObject.Name;
                    }

                    var containerDevice = ViewModelObjectHelper.GetReadOnlyParent<IDeviceObject>(MetaObject);
                    if (containerDevice != null)
                    {
                        var slotNumber = containerDevice.SlotNumber();
                        if (slotNumber > 0)
                        {
                            return String.Format("{0} (slot {1})", containerDevice.MetaObject.Name, slotNumber);
                        }

                        return containerDevice.MetaObject.Name;
                    }
                }

                return "Unknown";
            }
        }

        /// <summary>
        /// Disposes the link view models after detaching the handlers, so no further collection
        /// events add to Links.
        /// </summary>
        public override void Dispose()
        {
            if (Device != null)
            {
                Device.Links.CollectionChanged -= OnLinkCollectionChanged;
                Device.Reloaded -= OnDeviceObjectReloaded;
            }

            if (this.Links != null)
            {
                foreach (var link in this.Links)
                {
                    link.Dispose();
                }
            }
        }

        /// <summary>
        /// These three properties read the read object directly, so a reload only has to
        /// re-announce them.
        /// </summary>
        void OnDeviceObjectReloaded(object sender, EventArgs e)
        {
            OnPropertyChanged("RtInterfaceAddress");
            OnPropertyChanged("Enabled");
            OnPropertyChanged("DisabledWithLinks");
        }

        void Device_EthernetStateModified(object sender, EventArgs e)
        {
            OnPropertyChanged("DisabledWithLinks");
        }

        /// <summary>
        /// Only Add and Remove actions change Links; Replace, Move and Reset are ignored. Added
        /// links go through the same section filter that the constructor uses.
        /// </summary>
        void OnLinkCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (var link in e.NewItems.OfType<FrameworkObjectWrapper<ICyclicLink>>())
                {
                    if (_section != null)
                    {
                        if (link.ReadObject.SectionId == _section.MetaObject.ObjectGuid)
                        {
                            Links.Add(new CyclicLinkViewModel(link, this, _section));
                        }
                    }
                    else
                    {
                        Links.Add(new CyclicLinkViewModel(link, this, _section));
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                // A removed link that has no matching view model is skipped.
                foreach (var link in e.OldItems.OfType<FrameworkObjectWrapper<ICyclicLink>>())
                {
                    // Only a link view model whose meta object matches the removed link is
                    // removed.
                    var linkViewModel = Links.FirstOrDefault(l => l.MetaObject != null &&
                                                                  (l.MetaObject.ProjectHandle == link.Handle &&
                                                                  l.MetaObject.ObjectGuid == link.ObjectGuid));
                    if (linkViewModel != null)
                    {
                        Links.Remove(linkViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Passes commit through to the wrapper unchanged.
        /// </summary>
        internal void Save(bool commit)
        {
            Device.Save(commit);
        }
    }
}
