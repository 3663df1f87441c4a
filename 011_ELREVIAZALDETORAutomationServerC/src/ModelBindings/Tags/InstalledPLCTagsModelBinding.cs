using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tags
{
    /// <summary>
    /// Serves as an intermediate transferable object for registering and viewing <see cref="InstalledPLC"/> instances.
    /// </summary>
    public class InstalledPLCTagsModelBinding
    {
        /// <summary>
        /// Gets or sets the identifier to an <see cref="InstalledPLC"/> instance.
        /// </summary>
        /// <value>Identifier</value>
        public long InstalledPlcId { get; set; }

        /// <summary>
        /// Gets or sets the names objects of the <see cref="InstalledPLC"/>.
        /// </summary>
        /// <value>String list</value>
        public List<TagModelBinding> Tags { get; set; }
    }
}
