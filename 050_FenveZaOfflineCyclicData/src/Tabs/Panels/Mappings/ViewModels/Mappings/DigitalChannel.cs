/*
 * Groups a device's digital channels into one 32-bit word, with one child per bit. Output groups
 * hold maskable children whose selection is stored as bits of the publisher mapping's mask. Input
 * groups hold read-only bit children instead. Address changes are pushed down to every child. When
 * a publisher mapping is attached or created, each child is refreshed so that it rereads the mask.
 */
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    /// <summary>
    /// Child mapping object consisting of digital channels.
    /// Maintains a collection of <see cref="MappingBaseViewModel"/>
    /// </summary>
    public sealed class DigitalChannel : MappingCollection
    {
        private bool _isMultipartMapping;
        public int Channels { get; private set; }

        /// <summary>
        /// Children need the same source address, because each child builds its own address string
        /// from it.
        /// </summary>
        public override MappingAddress SourceAddress
        {
            get { return base.SourceAddress; }
            set
            {
                base.SourceAddress = value;
                foreach (var mapping in this)
                {
                    mapping.SourceAddress = value;
                }
            }
        }
        public override MappingAddress DestinationAddress {
            get { return base.DestinationAddress; }
            set
            {
                base.DestinationAddress = value;
                foreach (var mapping in this)
                {
                    mapping.DestinationAddress = value;
                }
            }
        }

        /// <summary>
        /// Fixed at one word, because the bit children are size zero and the inherited sum would
        /// give zero; RequiredMappings is therefore one.
        /// </summary>
        public override int Size => 32;

        public override bool IsMultipartMapping
        {
            get { return _isMultipartMapping; }
        }

        public DigitalChannel(DeviceViewModel parentDevice, string type, string name, string description, int channels, MappingDirection direction, bool isMultipart = false)
            : base(parentDevice, type, name)
        {
            Channels = channels;
            MappingDirection = direction;
            Description = description;
            _isMultipartMapping = isMultipart;
            
            //add the correct mapping view model to the collection
            if (direction == MappingDirection.Output)
            {
                // Only output groups can be masked, because only they hold masked children.
                CanMask = true;
                Mask = 0xFFFF;

                for (var i = 0; i < Channels; i++)
                {
                    // Bit i of the mask stands for channel i.
                    Add(new MaskedBoolMappingViewModel(this, $"Channel{i}", MappingDirection) { Bit = i });
                }
            }
            else
            {
                for (var i = 0; i < Channels; i++)
                {
                    Add(new BoolMappingViewModel(this, $"Channel{i}", MappingDirection) { Bit = i });
                }
            }

            //If any of the children are selected then this is as well
            foreach (var child in this)
            {
                child.PropertyChanged += OnChildMappingPropertyChanged;
            }
        }

        private void OnChildMappingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                // Children can deselect the group once none is left selected, but this handler
                // never selects it.
                if (!this.Any(m => m.IsSelected))
                {
                    IsSelected = false;
                }
                OnPropertyChanged("Address");
            }
        }

        internal override void SetNewPublisherMapping(IMapping mapping)
        {
            if (mapping != null)
            {//default to all channels
               // Sets the default mask to cover every channel, e.g. 8 channels give 0xFF. Any
               // other channel count leaves the mask unchanged.
               switch (Channels)
               {
                   case 4:
                       mapping.Mask = 0x0F;
                       break;
                   case 8:
                       mapping.Mask = 0xFF;
                       break;
                   case 16:
                       mapping.Mask = 0xFFFF;
                       break;
                   case 32:
                       mapping.Mask = 0xFFFFFFFF;
                       break;
               }
               
            }
            // The base fills in the remaining fields and attaches the mapping. After that the Mask
            // getter reads from it.
            base.SetNewPublisherMapping(mapping);

            //refresh all children so that the mask value propogates correctly
            foreach (var child in this)
            {
                // Masked children compute IsSelected from the mask, so they need a refresh to show
                // the new bits.
                child.Refresh();
            }
        }
        
        internal override void SetExisingPublisherMapping(IMapping mapping)
        {
            base.SetExisingPublisherMapping(mapping);

            foreach (var child in this)
            {
                child.Refresh();
            }
        }
    }
}
