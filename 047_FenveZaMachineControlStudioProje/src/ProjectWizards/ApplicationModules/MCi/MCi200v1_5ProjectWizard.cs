/*
 * Project wizard for application modules that overrides two base members: a fixed device id
 * string, and drive selection mode set to true.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.ApplicationModules.MCi
{
    [TypeGuid("{03EED7FB-B1BE-4FAE-A9DE-BF2DA3842540}")]
    public class MCi200v1_5ProjectWizard : OptionModuleProjectWizardBase
    {
        protected override string DeviceId => "1060 0311";

        protected override bool IsDriveSelectionMode => true;
    }
}
