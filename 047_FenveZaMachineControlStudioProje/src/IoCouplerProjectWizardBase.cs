/*
 * Base for wizards that create a project holding one IO coupler. A subclass supplies only
 * DeviceId, and PopulateProject turns that id into a description, an entry and a project target.
 * ShowWizard always returns true, and there are no objects to release.
 */
using _3S.ElreVia.Core.Objects;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    public abstract class IoCouplerProjectWizardBase : ProjectWizardBase
    {
        protected abstract string DeviceId { get; }

        protected override void DisposeObjects()
        {

        }

        /// <summary>
        /// The coupler of the wizard's device id, named after its description; an id with no
        /// installed description fails the wizard.
        /// </summary>
        protected override void PopulateProject()
        {
            var description = AppsModuleHelper.GetCtDeviceDescriptionFromIdOnly(DeviceId)
                ?? throw new System.Exception("No device description for the coupler " + DeviceId);
            var entry = HelperMethods.DeviceDescriptionEntryFactory.CreateDeviceDescriptionEntry(description);
            // An empty GUID from AddTarget counts as failure, so the wizard stops with an
            // exception naming the instance.
            if (ProjectBuilder.AddTarget(description.DeviceIdentification, entry.InstanceName) == System.Guid.Empty)
            {
                throw new System.Exception("Failed to add the coupler " + entry.InstanceName);
            }
        }

        protected override bool ShowWizard()
        {
            return true;
        }
    }
}
