using System;
using System.Linq;
using FenveZa.ElreVia.Common.ViewModel;
using FenveZa.OfflineCyclicData.Objects;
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

        public SectionViewModel(SectionObjectWrapper section)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            _section = section;
        }

        public IMetaObject MetaObject => _section.MetaObject;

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
