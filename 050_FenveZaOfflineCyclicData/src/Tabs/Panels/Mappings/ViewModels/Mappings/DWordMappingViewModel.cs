/*
 * Describes a single 32-bit value mapping of type "std:DINT". Its size of 32 makes
 * RequiredMappings one, so it takes exactly one mapping slot. Selectability is optional.
 */
namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    /// <summary>
    /// Mapping for a dword value.
    /// </summary>
    public sealed class DWordMappingViewModel : MappingBaseViewModel
    {
        public DWordMappingViewModel(NamedObjectViewModel parent, string name, MappingDirection direction)
            : base(parent, "std:DINT", name)
        {
            MappingDirection = direction;
            Size = 32;
        }

        public DWordMappingViewModel(NamedObjectViewModel parent, string name, MappingDirection direction, bool selectable)
            : this(parent, name, direction)
        {
            IsSelectable = selectable;
        }
    }
}
