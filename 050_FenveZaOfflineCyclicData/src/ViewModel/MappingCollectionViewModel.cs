/*
 * Holds one MappingItemViewModel per mapping. The items come either from a parent link's read
 * model, which also subscribes to the link's MappingMode changes so every item refreshes, or from
 * a given list with no parent link. ActiveMappings counts the non-empty mappings. Setting it
 * resets the last active ones or turns the first empty slot into an active mapping with a unique
 * name. Writes go through the parent link's write model, where a mapping is found by its index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using System.ComponentModel;
using FenveZa.OfflineCyclicData.Devices;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    public class MappingCollectionViewModel : ObservableCollection<MappingItemViewModel>
    {
        internal CyclicLinkViewModel ParentLink { get; set; }

        /// <summary>
        /// The device above the parent link's read model, or null when there is no parent link.
        /// </summary>
        internal ILinkDevice ParentDevice
        {
            get
            {
                if (ParentLink != null && ParentLink.ReadModel != null)
                {
                    return FrameworkObjectHelper.GetParentToRead<ILinkDevice>(ParentLink.ReadModel);
                }

                return null;
            }
        }

        public MappingCollectionViewModel(CyclicLinkViewModel parentLink)
        {
            ParentLink = parentLink;

            if (ParentLink != null && ParentLink.ReadModel != null)
            {
                foreach (var mapping in ParentLink.ReadModel.Mappings)
                {
                    Add(new MappingItemViewModel(mapping, this));
                }

                ParentLink.PropertyChanged += ParentLink_PropertyChanged;
            }
        }

        void ParentLink_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a MappingMode change refreshes the items; other link properties are ignored.
            if (e.PropertyName == "MappingMode")
            {
                foreach (var mapping in this)
                {
                    mapping.Refresh();
                }
            }
        }

        /// <summary>
        /// A null list throws. This collection has no parent link, so IsWriteable is false and
        /// GetWriteableMapping returns null.
        /// </summary>
        public MappingCollectionViewModel(IEnumerable<IMapping> mappings)
        {
            if (mappings == null)
            {
                throw new ArgumentNullException("mappings");
            }

            foreach (var mapping in mappings)
            {
                Add(new MappingItemViewModel(mapping, this));
            }
        }

        public bool IsRxMapping
        {
            get { return ParentLink != null && ParentLink.IsSubscribing; }
        }

        public int ActiveMappings
        {
            get
            {
                return this.Count(m => m.Type != MappingType.Empty);
            }

            // Lowering the value resets the last non-empty mapping once per step: going from 5 to
            // 3 resets two. The loop bound ensures at least one active mapping is left each time
            // Last runs. Raising the value configures only the first empty mapping, so going from
            // 2 to 4 leaves 3 active. The new mapping takes the link's mapping type, or Single
            // when there is no parent link.
            set
            {
                // remove mappings
                if (ActiveMappings > value)
                {
                    for (var i = ActiveMappings; i > value; i--)
                    {
                        var mapping = this.Last(m => m.Type != MappingType.Empty);
                        if (mapping != null)
                        {
                            mapping.Reset();
                        }
                    }
                }

                //add mappings
                if (ActiveMappings < value)
                {
                    var mappingType = ParentLink != null ? CyclicSysInstances.MappingHelper.GetMappingType(ParentLink.ReadModel) : MappingType.Single;

                    var mappingToConfigure = this.FirstOrDefault(m => m.Type == MappingType.Empty);
                    if (mappingToConfigure != null)
                    {
                        mappingToConfigure.Type = mappingType;

                        var name = mappingToConfigure.Name;
                        var idx = mappingToConfigure.Index;
                        // Starts from the slot's current name. While another active mapping has
                        // that name, compared without regard to case, the index is raised and the
                        // name becomes "Mapping" plus that index: a clash at index 3 tries
                        // "Mapping4", then "Mapping5".
                        while (this.Any(m => m != mappingToConfigure && string.Equals(m.Name, name, StringComparison.InvariantCultureIgnoreCase) && m.Type != MappingType.Empty))
                        {
                            idx++;
                            name = "Mapping" + idx;
                        }

                        mappingToConfigure.Name = name;
                    }
                }

                OnPropertyChanged(new PropertyChangedEventArgs("ActiveMappings"));
            }
        }

        internal bool IsWriteable
        {
            get { return ParentLink != null && ParentLink.WriteModel != null; }
        }

        internal void Refresh()
        {
            foreach (var mapping in this)
            {
                mapping.Refresh();
            }
        }

        /// <summary>
        /// Empty mappings are ignored and case does not matter. errorStr stays empty when the
        /// result is false.
        /// </summary>
        internal bool ContainsName(string name, out string errorStr)
        {
            errorStr = string.Empty;

            if (this.Any(m => m.Type != MappingType.Empty && string.Equals(m.Name, name, StringComparison.InvariantCultureIgnoreCase)))
            {
                errorStr = string.Format("This link already contains a mapping called {0}", name);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when there is no writable parent link or no mapping has that index.
        /// </summary>
        internal IMapping GetWriteableMapping(int index)
        {
            if (!IsWriteable)
            {
                return null;
            }

            return ParentLink.WriteModel.Mappings.FirstOrDefault(m => m.Index == index);
        }
    }
}
