/*
 * Project wizard for application modules that overrides two base members: a fixed device id
 * string, and drive selection mode set to true.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.ApplicationModules.MCi
{
    [TypeGuid("{971E8BC8-3C28-4384-8C9D-6F6EB0E93172}")]
    public class MCi200v1_6ProjectWizard : OptionModuleProjectWizardBase
    {
        protected override string DeviceId => "1060 0312";

        protected override bool IsDriveSelectionMode => true;
    }
}
