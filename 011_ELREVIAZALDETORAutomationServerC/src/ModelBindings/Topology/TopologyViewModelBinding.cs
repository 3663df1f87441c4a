/*
 * View bindings built on SimpleTopologyViewModelBindingForInsert. The insert form nests
 * insert-form items and groups. The stored form derives from the ID-carrying simple view and nests
 * stored items and groups, so a view and its children either all carry IDs or none do.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Topology
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class SimpleTopologyViewModelBinding : SimpleTopologyViewModelBindingForInsert
    {
        public long ID { get; set; }
    }

    public class TopologyViewModelBindingForInsert : SimpleTopologyViewModelBindingForInsert
    {
        public List<TopologyItemModelBindingForInsert> Items { get; set; }

        public List<TopologyItemGroupModelBindingForInsert> Groups { get; set; }
    }

    public class TopologyViewModelBinding : SimpleTopologyViewModelBinding
    {
        public List<TopologyItemModelBinding> Items { get; set; }

        public List<TopologyItemGroupModelBinding> Groups { get; set; }
    }
}
