/*
 * Shows one channel of a digital output group as a checkbox whose state is a bit in the group's
 * mask. The group stores that mask on its publisher mapping. Reading IsSelected tests the bit, and
 * writing it sets or clears the bit. Selecting a channel while the group is unselected first
 * selects the group and clears every other channel, so the first selected channel starts out alone
 * in the mask.
 */
using FenveZa.OfflineCyclicData.Links.Mappings;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    /// <summary>
    /// Mapping for a boolean value that can be masked.
    /// </summary>
    public sealed class MaskedBoolMappingViewModel : MappingBaseViewModel
    {
        /// <summary>
        /// The constructor only accepts a DigitalChannel parent, so this cast matches it.
        /// </summary>
        private DigitalChannel ParentChannel => (DigitalChannel) Parent;


        public int Bit { get; set; }

        public override string Address
        {
            get
            {
                var address = ParentChannel.IsEasyModeMapping ? "EasyModeMapping" : base.Address;
                // With a group address of "12.034" and Bit 3 this gives "12.034.3".
                return IsSelected ? $"{address}.{Bit}" : Dashes;
            }
        }

        public override bool IsSelected
        {
            get
            {
                return GetBit();
            }
            set
            {
                if (value && !ParentChannel.IsSelected)
                {
                    ParentChannel.IsSelected = true;
                    // Each sibling is cleared through its own setter, which clears its bit in the
                    // shared mask.
                    foreach (var child in ParentChannel)
                    {
                        if (!ReferenceEquals(child, this))
                        {
                            child.IsSelected = false; 
                        }
                    }
                }

                // Nothing is raised when the bit already has the requested value.
                if (GetBit() == value) return;
                if (value)
                {
                    SetBit();
                }
                else
                {
                    ClearBit();
                }
                OnPropertyChanged(nameof(IsSelected));
                OnPropertyChanged(nameof(Address));
            }
        }

        public override uint Mask
        {
            // Every channel reads and writes the same mask, the one kept on the group.
            get { return ParentChannel.Mask; }
            set { ParentChannel.Mask = value; }
        }

        public MaskedBoolMappingViewModel(DigitalChannel parent, string name, MappingDirection direction) : base(parent, "std:BOOL", name)
        {
            IsSelectable = true;
            MappingDirection = direction;
            // Size zero means the channel takes no mapping slot of its own.
            Size = 0;
            Description = "Masked output channel. Deselect a channel to mask out the setting of the bit.";
        }

        private bool GetBit()
        {
            // Bit 3 with mask 0x0F tests 0x08 and returns true.
            return ((Mask & (0x01 << Bit)) != 0);
        }

        private void SetBit()
        {
            Mask = (uint)(Mask | (0x01 << Bit));
        }

        private void ClearBit()
        {
            // Clearing bit 3 from mask 0x0F gives 0x07.
            Mask = (uint)(Mask & ~(0x01 << Bit));
        }

        internal override void Refresh()
        {
            base.Refresh();
            // The mask may have changed underneath, so IsSelected is raised again for bindings to
            // reread it.
            OnPropertyChanged(nameof(IsSelected));
            OnPropertyChanged(nameof(Address));
        }
    }
}
