/*
 * Shows one bit of a parent's 32-bit word as a read-only boolean mapping. It reserves no mappings
 * of its own, because its size is zero, and the user cannot select it directly. It shows an
 * address only while its parent is selected, formed from the parent's word address plus the bit
 * number.
 */
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    /// <summary>
    /// Mapping for a boolean value.
    /// </summary>
    public sealed class BoolMappingViewModel : MappingBaseViewModel
    {
        private SelectableViewModelBase Parent => (SelectableViewModelBase)base.Parent;

        /// <summary>
        /// Bit position within the parent word; DigitalChannel sets it to the channel index.
        /// </summary>
        public int Bit { get; set; }

        public override string Address
        {
            get
            {
                string address;
                // AddressAsString reads this mapping's own addresses. DigitalChannel copies its
                // addresses onto its children, so both give the same word address.
                if (Parent is DigitalChannel digitalChannel && digitalChannel.IsEasyModeMapping)
                {
                    address = "EasyModeMapping";
                }
                else
                {
                    address = AddressAsString();
                }
                // Depends on the parent's selection rather than this mapping's own; with word
                // address "12.034" and Bit 3 the result is "12.034.3".
                return Parent.IsSelected ? $"{address}.{Bit}" : Dashes;
            }
        }

        public BoolMappingViewModel(NamedObjectViewModel parent, string name, MappingDirection direction)
            : base(parent, "std:BOOL", name)
        {
            IsSelectable = false;
            MappingDirection = direction;
            Size = 0;
        }

        internal override void Refresh()
        {
            base.Refresh();
            // Lets the view pick up an address that changed on the parent side.
            OnPropertyChanged(nameof(Address));
        }
    }
}
