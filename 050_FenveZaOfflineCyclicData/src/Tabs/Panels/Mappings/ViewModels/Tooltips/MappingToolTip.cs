/*
 * Tooltip frame for a mapping row, holding four flags that set its message. Its item reads the
 * flags when it builds its text, and Clear resets them all to false.
 */
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings;
using FenveZa.OfflineCyclicData.ViewModel.Tooltips;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Tooltips
{
    public class MappingToolTip : TooltipFrame
    {
        public MappingToolTip(MappingBaseViewModel mapping) : base(new MappingTooltipItem(mapping))
        {

       }

        public bool AlreadyExists { get; set; }

        public bool AlreadyExistsMulticastLink { get; set; }

        public bool NoMappingsLeft { get; set; }

        public bool NoMappingsLeftEasyModeRestricted { get; set; }

        public void Clear()
        {
            AlreadyExists = false;
            AlreadyExistsMulticastLink = false;
            NoMappingsLeft = false;
            NoMappingsLeftEasyModeRestricted = false;
        }
    }
}
