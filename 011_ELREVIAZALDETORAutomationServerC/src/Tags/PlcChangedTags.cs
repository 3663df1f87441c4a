/*
 * Tags added to and removed from one PLC. Both lists start empty rather than null, so callers can
 * append right away.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tags;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Tags
{
    public class PlcChangedTags
    {
        public long PlcId { get; set; }
        public IList<TagModelBinding> AddedTags { get; set; } = new List<TagModelBinding>();
        public IList<TagModelBinding> RemovedTags { get; set; } = new List<TagModelBinding>();
    }
}
