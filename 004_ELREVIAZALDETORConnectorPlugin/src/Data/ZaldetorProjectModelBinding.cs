/*
 * Flat copy of a project binding's ID, name and modification time. The parameterless constructor
 * leaves all three at their defaults.
 */
using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Data {
    public class ZaldetorProjectModelBinding {
        public long ID { get; set; }
        public string Name { get; set; }
        public DateTime ModifiedAt { get; set; }

        public ZaldetorProjectModelBinding() {
        }

        public ZaldetorProjectModelBinding(ProjectModelBinding project) : this() {
            ID = project.ID;
            Name = project.Name;
            ModifiedAt = project.ModifiedAt;
        }
    }
}
