/*
 * Builds a selectable 32-bit "DWORD" mapping, named after the source mapping, to stand for a
 * custom object made in the RAW mapping view. Its description starts with a fixed text.
 */
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices;
using FenveZa.OfflineCyclicData.ViewModel;
using System;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    public sealed class UnknownCustomMappingViewModel : MappingBaseViewModel
    {
        public UnknownCustomMappingViewModel(DeviceViewModel parentDevice, IMapping sourceMapping, IMapping destinationMapping, MappingDirection direction) : base(parentDevice, "DWORD", sourceMapping.Name)
        {
            this.MappingDirection = direction;
            var descriptionPrefix = "Custom mapping object created in the RAW mapping view.";
            // A Can401 source appends its index and subindex as "(index.subindex)". A Can401
            // destination is checked separately, so both can be appended one after the other, and
            // neither is added for other mapping types.
            if (sourceMapping is MappingItemViewModel source1 && source1.Type == MappingType.Can401)
            {                
                descriptionPrefix += $"({source1.CanIndexStr}.{source1.CanSubIndexStr})";
            }

            if (destinationMapping is MappingItemViewModel destination && destination.Type == MappingType.Can401)
            {
                descriptionPrefix += $"({destination.CanIndexStr}.{destination.CanSubIndexStr})";
            }

            this.Description = $"{descriptionPrefix}";
            this.IsSelectable = true;
            this.Size = 32;

        }
    }
}
