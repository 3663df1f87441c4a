/*
 * Link between a tag and an installed PLC: both ids plus the tag itself.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tags;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class TagInstalledPlcModelBinding
    {
        public long TagID { get; set; }

        public long InstalledPlcId { get; set; }

        public TagModelBinding Tag { get; set; }
    }
}
