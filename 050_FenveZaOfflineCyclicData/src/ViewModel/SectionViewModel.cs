using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.ElreVia.Common.ViewModel;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.Sections;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    /// <summary>
    /// View model of one section of the network: its devices, whether it is synchronised and the
    /// order of its publishing links.
    /// </summary>
    public class SectionViewModel : ViewModelBase
    {
        private readonly SectionObjectWrapper _section;
        private MappingCollectionViewModel _masterMappings;
        private MappingCollectionViewModel _slaveMappings;
        private LateDataHandlerViewModel _lateDataHandler;
        private TimeoutHandlerViewModel _timeoutHandler;
        private TimeoutHandlerViewModel _cyclicTimeoutHandler;

        public SectionViewModel(SectionObjectWrapper section)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            _section = section;
        }

        public IMetaObject MetaObject => _section.MetaObject;

        public ISection ReadModel => _section.ReadObject;

        /// <summary>Opens the section for modification; true when it is open for it.</summary>
        public bool WriteModel => _section.WriteObject != null && _section.MetaObject.IsToModify;

        public IEnumerable<Guid> SectionDevices => ReadModel.SectionDevices;

        public string SectionName => MetaObject.Name;

        /// <summary>The section's documentation (a saved flow document).</summary>
        public string Description
        {
            get { return ReadModel.Description; }
            set
            {
                if (value == Description)
                {
                    return;
                }

                _section.WriteObject.Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>The link device that masters the section's synchronisation (empty: none).</summary>
        public Guid SectionMaster
        {
            get { return ReadModel.SectionMaster; }
            set
            {
                if (value == SectionMaster)
                {
                    return;
                }

                _section.WriteObject.SectionMaster = value;
                OnPropertyChanged("SectionMaster");
            }
        }

        public bool MasterLoopback => ReadModel.MasterLoopback;

        public long MasterSamplePeriod
        {
            get { return ReadModel.MasterSamplePeriod; }
            set
            {
                if (value == MasterSamplePeriod)
                {
                    return;
                }

                _section.WriteObject.MasterSamplePeriod = value;
                OnPropertyChanged("MasterSamplePeriod");
            }
        }

        public long SlavesSamplePeriod
        {
            get { return ReadModel.SlavesSamplePeriod; }
            set
            {
                if (value == SlavesSamplePeriod)
                {
                    return;
                }

                _section.WriteObject.SlavesSamplePeriod = value;
                OnPropertyChanged("SlavesSamplePeriod");
            }
        }

        /// <summary>The data the master publishes to the section.</summary>
        public MappingCollectionViewModel MasterMappings => _masterMappings ?? (_masterMappings = new MappingCollectionViewModel(_section.WriteObject.MasterMappings));

        /// <summary>The data each of the other devices publishes.</summary>
        public MappingCollectionViewModel SlaveMappings => _slaveMappings ?? (_slaveMappings = new MappingCollectionViewModel(_section.WriteObject.SlaveMappings));

        public LateDataHandlerViewModel LateDataHandler => _lateDataHandler ?? (_lateDataHandler = new LateDataHandlerViewModel(_section, IsSyncSection));

        /// <summary>The timeout handler of the synchronised links.</summary>
        public TimeoutHandlerViewModel TimeoutHandler => _timeoutHandler ?? (_timeoutHandler = new TimeoutHandlerViewModel(_section, true));

        /// <summary>The timeout handler of the cyclic links.</summary>
        public TimeoutHandlerViewModel CyclicTimeoutHandler => _cyclicTimeoutHandler ?? (_cyclicTimeoutHandler = new TimeoutHandlerViewModel(_section, false));

        public bool IsSyncSection
        {
            get { return _section.ReadObject.IsSyncSection; }
            set
            {
                if (value == IsSyncSection)
                {
                    return;
                }

                _section.WriteObject.IsSyncSection = value;
                OnPropertyChanged("IsSyncSection");
            }
        }

        /// <summary>Adds the link device to the section; false when it is there already.</summary>
        public bool AddDevice(Guid deviceGuid)
        {
            if (_section.ReadObject.SectionDevices.Contains(deviceGuid))
            {
                return false;
            }

            return _section.WriteObject.AddDevice(deviceGuid);
        }

        /// <summary>Takes the link device out of the section; false when it was not in it.</summary>
        public bool RemoveDevice(Guid deviceGuid)
        {
            if (!ReadModel.SectionDevices.Contains(deviceGuid))
            {
                return false;
            }

            return _section.WriteObject.RemoveDevice(deviceGuid);
        }

        /// <summary>The position of the publishing link in the section's order, -1 when it has none.</summary>
        public int GetPublishingLinkIndex(Guid linkGuid)
        {
            return _section.ReadObject.OrderedPublisherLinkGuids?.IndexOf(linkGuid) ?? -1;
        }

        /// <summary>Moves the publishing link to the position (at the end when beyond it).</summary>
        public void SetPublishingLinkIndex(Guid linkGuid, int index)
        {
            var order = _section.WriteObject.OrderedPublisherLinkGuids;
            order.Remove(linkGuid);
            order.Insert(Math.Max(0, Math.Min(index, order.Count)), linkGuid);
            OnPropertyChanged("PublishingLinkOrder");
        }
    }
}
