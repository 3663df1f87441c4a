/*
 * Topology item bindings. The insert form requires Name, Position and Action and keeps the
 * redirect targets, image path and view id optional. The stored form adds an ID.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Topology
{
    using System.ComponentModel.DataAnnotations;

    public class TopologyItemModelBindingForInsert
    {
        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        [Required]
        public string Position { get; set; }

        [Required]
        public string Action { get; set; }

        /// <summary>
        /// Nullable ids, so a missing redirect or view stays null rather than becoming 0.
        /// </summary>
        public long? RedirectViewID { get; set; }

        public long? RedirectInstallPLCID { get; set; }

        public string ImagePath { get; set; }

        public long? ViewId { get; set; }
    }

    public class TopologyItemModelBinding : TopologyItemModelBindingForInsert
    {
        public long ID { get; set; }
    }
}
