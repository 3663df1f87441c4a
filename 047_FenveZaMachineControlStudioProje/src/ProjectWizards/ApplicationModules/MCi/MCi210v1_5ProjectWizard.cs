/*
 * Project wizard for application modules that overrides two base members: a fixed device id
 * string, and drive selection mode set to true.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.ApplicationModules.MCi
{
    [TypeGuid("{66E0492D-1AC1-4222-8DCF-58C9A731E5D0}")]
    public class MCi210v1_5ProjectWizard : OptionModuleProjectWizardBase
    {
        protected override string DeviceId => "1060 0310";

        protected override bool IsDriveSelectionMode => true;
    }
}
