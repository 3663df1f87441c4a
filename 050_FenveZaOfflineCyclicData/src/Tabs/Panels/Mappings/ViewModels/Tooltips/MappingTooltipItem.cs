/*
 * Builds the tooltip text for one mapping row. Warning flags set on the owning MappingToolTip
 * frame take priority, in a fixed order. With no flag set, the text is the mapping's description.
 * With no mapping at all, it falls back to the base item's text.
 */
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings;
using FenveZa.OfflineCyclicData.ViewModel.Tooltips;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Tooltips
{
    public class MappingTooltipItem : TooltipFrameItem
    {
        MappingBaseViewModel _mapping;

        /// <summary>
        /// Null when the item sits in a frame of another type, and then no warning is shown.
        /// </summary>
        private MappingToolTip Frame => base.Frame as MappingToolTip;

        public MappingTooltipItem(MappingBaseViewModel mapping)
        {
            _mapping = mapping;
        }

        public override string ToString()
        {
            if (Frame != null)
            {
                // When several flags are set, only the first in this order is reported.
                if (Frame.AlreadyExists) return "The mapping exists in a different cyclic link.";
                if (Frame.NoMappingsLeft) return "The maximum number of mappings in the link has been reached.";
                if (Frame.NoMappingsLeftEasyModeRestricted) return "The maximum number of mappings in the link, restricted by inclusion of an Easy Mode device, has been reached.";
                if (Frame.AlreadyExistsMulticastLink) return $"The mapping exists in a cyclic link of different device that is subscribing to this multicast link.";
            }

            return _mapping == null ? base.ToString() : _mapping.Description;
        }
    }
}
