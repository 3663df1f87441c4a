/*
 * Topology item group bindings. The insert and stored forms share a required Name and an optional
 * Description, and the stored forms add a long ID. The stored variants refer to member items
 * either by int position in ItemIndexes or by long ID in ItemIds.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Topology
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public abstract class AbstractTopologyItemGroupModelBinding : AbstractTopologyItemGroupModelBindingForInsert
    {
        public long ID { get; set; }
    }

    public abstract class AbstractTopologyItemGroupModelBindingForInsert
    {
        /// <summary>
        /// [Required] makes data-annotation validation reject a null, empty or whitespace-only
        /// Name.
        /// </summary>
        [Required]
        public string Name { get; set; }

        public string Description { get; set; }
    }

    public class TopologyItemGroupModelBindingForInsert : AbstractTopologyItemGroupModelBindingForInsert
    {
        /// <summary>
        /// Items are referenced by int index here, while TopologyItemGroupWithIdsModelBinding uses
        /// long IDs.
        /// </summary>
        public List<int> ItemIndexes { get; set; }
    }

    public class TopologyItemGroupModelBinding : AbstractTopologyItemGroupModelBinding
    {
        public List<int> ItemIndexes { get; set; }
    }

    public class TopologyItemGroupWithIdsModelBinding : AbstractTopologyItemGroupModelBinding
    {
        public List<long> ItemIds { get; set; }
    }
}
