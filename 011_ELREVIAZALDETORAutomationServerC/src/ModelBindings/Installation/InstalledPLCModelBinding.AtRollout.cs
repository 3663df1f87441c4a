/*
 * Abstract base for installed-PLC bindings that holds a name, a description, rollout settings and
 * the owning installation id, with no serial or device id fields. Its protected constructor means
 * only derived classes can create it, and it sets just Name and InstallationId; every other field
 * keeps its default until assigned.
 */
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public abstract class AbstractInstalledPLCModelBindingWithoutSerialAndDevId
    {
        protected AbstractInstalledPLCModelBindingWithoutSerialAndDevId(string name, long installationId)
        {
            Name = name;
            InstallationId = installationId;
        }

        [Required]
        public string Name { get; set; }
        public string Description { get; set; }

        // AtRollout definition
        public bool SynchronizeApplications { get; set; }

        /// <summary>
        /// Nullable, so a PLC with no share collection carries null rather than 0.
        /// </summary>
        public long? ShareCollectionId { get; set; }

        public bool SynchronizeParameters { get; set; }
        public long TemplateApplicationID { get; set; }
        public long InstallationParameterSettingID { get; set; }

        [Required]
        public long InstallationId { get; set; }
    }
}
