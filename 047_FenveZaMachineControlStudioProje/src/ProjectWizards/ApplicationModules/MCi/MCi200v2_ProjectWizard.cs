/*
 * Application module project wizard with two overrides: a fixed device id string, which the
 * existing comment calls a filter, and drive selection mode enabled.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.ApplicationModules.MCi
{
    [TypeGuid("{EF832C1A-F175-46F3-A031-47602EC3F349}")]
    public class MCi200v2_ProjectWizard : OptionModuleProjectWizardBase
    {
        // Filters for Applicaton modules
        protected override string DeviceId => "1060 0315";

        protected override bool IsDriveSelectionMode => true;
    }
}
