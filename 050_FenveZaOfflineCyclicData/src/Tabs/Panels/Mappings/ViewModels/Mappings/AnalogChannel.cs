/*
 * Groups a fixed number of 32-bit analog channel mappings under one device and keeps the group's
 * selection in step with them. The constructor builds one child per channel, numbered from zero,
 * tags each child with a shared new block id and subscribes to its property changes. Selecting the
 * group selects every selectable child, and any child change recomputes the group's flag. Existing
 * publisher or subscriber mappings are routed to the child whose name, prefixed by the group name
 * and an underscore, matches.
 */
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices;
using System;
using System.ComponentModel;
using System.Linq;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    /// <summary>
    /// Child mapping object consisting of analog channels.
    /// Maintains a collection of <see cref="AnalogChannelMapping"/>
    /// </summary>
    public sealed class AnalogChannel : MappingCollection
    {
        public int Channels { get; private set; }

        public bool IsDualChl { get; set; }
        
        /// <summary>
        /// Zero keeps the inherited collection Address off its single-mapping branch, so a
        /// selection is shown as a first-to-last range.
        /// </summary>
        public override int RequiredMappings => 0;

        public override bool IsSelected
        {
            // The group counts as selected when at least one child is.
            get { return this.Any(c => c.IsSelected); }
            set
            {
                base.IsSelected = value;
                foreach (var mapping in this)
                {
                    if (mapping.IsSelectable)
                    {
                        mapping.IsSelected = value;
                    }
                }
            }
        }

        public AnalogChannel(DeviceViewModel parentDevice,string type, string name, string description, int channels, MappingDirection direction, bool isDualChl = false) : base(parentDevice, type, name)
        {
            Channels = channels;
            MappingDirection = direction;
            Description = description;
            IsDualChl = isDualChl;
            BlockId = Guid.NewGuid();

            // Dual-channel groups take a direction-specific identifier as the name prefix;
            // otherwise children are named "Channel0", "Channel1" and so on.
            string mappingIdentifier = IsDualChl ? MappingDirection == MappingDirection.Input ? MappingIdentifier.InChannel : MappingIdentifier.OutChannel : "Channel";
            for (var i = 0; i < Channels; i++)
            {
                // Descriptions count from one, so child "Channel0" is described as "Analogue
                // Channel 1".
                Add(new AnalogChannelMapping(this, $"{ mappingIdentifier}{i}", "std:DINT", MappingDirection, true, IsDualChl, $"Analogue Channel {i+1}") { BlockId = BlockId });
            }

            foreach (var mapping in this)
            {
                mapping.PropertyChanged += OnChildMappingPropertyChanged;
            }
        }

        internal override void SetExisingPublisherMapping(IMapping mapping)
        {
            // Matches the naming used when a mapping is created: group "AI" and child "Channel2"
            // give "AI_Channel2". A mapping with no matching child is ignored.
            var m = this.FirstOrDefault(c => (Name + "_" + c.Name) == mapping.Name);
            m?.SetExisingPublisherMapping(mapping);
        }


        internal override void SetExistingSubscribererMapping(IMapping mapping)
        {
            var m = this.FirstOrDefault(c => (Name + "_" + c.Name) == mapping.Name);
            m?.SetExistingSubscribererMapping(mapping);
        }

        private void OnChildMappingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                // Writes the base flag directly, so the override's setter does not push the value
                // back down to every child.
                base.IsSelected = this.Any(m => m.IsSelected);
            }
            if (e.PropertyName == "Address")
            {
                OnPropertyChanged("Address");
            }
        }
    }
}
