using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    /// <summary>
    /// Serves as a transferable object containing relevant data for a ELREVIA
    /// Installation.
    /// </summary>
    public class InstallationModelBinding
    {
        /// <summary>
        /// Name is Required. InstalledPLCs stays null unless set.
        /// </summary>
        public InstallationModelBinding(string name)
        {
            Name = name;
        }

        public long ID { get; set; }

        [Required]
        public string Name { get; set; }

        public IEnumerable<InstalledPLCModelBinding> InstalledPLCs { get; set; }
    }

    /// <summary>
    /// Post form with a name only. Unlike the read form, it has no Required attribute.
    /// </summary>
    public class InstallationModelBindingPost
    {
        public string Name { get; set; }
    }
}
