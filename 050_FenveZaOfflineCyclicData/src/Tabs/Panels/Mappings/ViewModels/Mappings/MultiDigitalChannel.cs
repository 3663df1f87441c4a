/*
 * Groups several 16-bit digital channel mappings under one shared block id and presents them as
 * one mapping collection. The constructor builds the child DigitalChannel mappings and subscribes
 * to their property changes. Selection flows both ways: setting IsSelected pushes the value down
 * to selectable children, and a child's selection change recomputes the collection's stored flag.
 * Child Address changes are re-raised on the collection. Existing publisher and subscriber
 * mappings are forwarded to the child whose name matches.
 */
using System;
using System.Linq;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    public sealed class MultiDigitalChannel : MappingCollection
    {
        private readonly string InOutIecTypeAppendStr;

        public int Channels { get; private set; }

        public override int RequiredMappings => 0;

        public override bool IsSelected
        {
            // Reports selected when any child is selected; the stored base value is not read here.
            get => this.Any(c => c.IsSelected);
            set
            {
                // Children that are not selectable keep their own state, so the getter can still
                // disagree with the value just set.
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
        
        public int MultiDigitalChannelParameters { get; private set; }

        public MultiDigitalChannel(DeviceViewModel parentDevice, string type, string name, string description, int channels, int reqParams, MappingDirection direction) : base(parentDevice, type, name)
        {
            this.Channels = channels;
            this.MappingDirection = direction;
            // This suffix goes into each child's type name.
            this.InOutIecTypeAppendStr = this.MappingDirection == MappingDirection.Input ? "Input" : "Output";
            this.Description = description;
            this.MultiDigitalChannelParameters = reqParams;

            // One Guid is shared by every child so they all carry the same BlockId.
            this.BlockId = Guid.NewGuid();
            for (int i = 0; i < reqParams; i++)
            {
                // Each child gets Channels / reqParams channels by integer division, e.g. 32
                // channels and 2 parameters give 16 each. When reqParams is 0 the loop never runs,
                // so the division is never reached.
                this.Add(new DigitalChannel(parentDevice, $"RTMoEIO_Digital{this.InOutIecTypeAppendStr}16", $"{name}_{this.GetDigitalChannelPart(i)}", $"Digital Channel {this.GetBitRange(i)}", Channels / MultiDigitalChannelParameters, this.MappingDirection, true) { BlockId = this.BlockId });
            }

            foreach (var mapping in this)
            {
                mapping.PropertyChanged += OnChildMappingPropertyChanged;
            }

        }

        internal override void SetExisingPublisherMapping(IMapping mapping)
        {
            // The first child with an equal name wins; with no match the mapping is ignored.
            var existingMapping = this.FirstOrDefault(c => c.Name == mapping.Name);
            existingMapping?.SetExisingPublisherMapping(mapping);
        }

        internal override void SetExistingSubscribererMapping(IMapping mapping)
        {
            var existingMapping = this.FirstOrDefault(c => c.Name == mapping.Name);
            existingMapping?.SetExistingSubscribererMapping(mapping);
        }

        private void OnChildMappingPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.IsSelected))
            {
                // Keeps the stored base flag in line with the children.
                base.IsSelected = this.Any(m => m.IsSelected);
            }

            if (e.PropertyName == nameof(this.Address))
            {
                OnPropertyChanged(nameof(this.Address));
            }
        }

        /// <summary>
        /// Part 1 gives "Bits 16 - 31".
        /// </summary>
        private string GetBitRange(int part) => $"Bits {part * 16} - {(part * 16) + 15}";

        /// <summary>
        /// Only index 0 maps to UpperBits; every later index maps to LowerBits.
        /// </summary>
        private string GetDigitalChannelPart(int iteration) => iteration == 0 ? MappingIdentifier.UpperBits : MappingIdentifier.LowerBits;
    }
}
