/*
 * Project wizard for application modules that overrides two base members: a fixed device id
 * string, and drive selection mode set to true.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.ApplicationModules.MCi
{
    [TypeGuid("{B54735A1-F8A2-4353-9E78-FC1DC4552781}")]
    public class MCi210v1_6ProjectWizard : OptionModuleProjectWizardBase
    {
        protected override string DeviceId => "1060 0313";

        protected override bool IsDriveSelectionMode => true;
    }
}
