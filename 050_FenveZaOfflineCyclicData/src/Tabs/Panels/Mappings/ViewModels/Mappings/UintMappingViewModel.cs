/*
 * Describes a "std:UINT" mapping with a fixed Size of 32 and the given direction. The second
 * constructor chains to the first and then sets whether the mapping can be selected.
 */
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices;
namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    public sealed class UintMappingViewModel : MappingBaseViewModel
    {
        public UintMappingViewModel(NamedObjectViewModel parent, string name, MappingDirection direction) : base(parent, "std:UINT", name)
        {
            MappingDirection = direction;
            Size = 32;
        }

        public UintMappingViewModel(NamedObjectViewModel parent, string name, MappingDirection direction, bool selectable) : this(parent, name, direction)
        {
            IsSelectable = selectable;
        }
    }
}
