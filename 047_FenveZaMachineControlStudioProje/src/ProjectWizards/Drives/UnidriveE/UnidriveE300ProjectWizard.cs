/*
 * Option module project wizard that supplies three fixed overrides: device type 43000, a device id
 * string, and drive selection mode turned off, unlike the MCi wizards, which turn it on.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveE
{
    [TypeGuid("{281A733B-5ADD-4832-B1AB-80C2D20F26A9}")]
    public class UnidriveE300ProjectWizard : OptionModuleProjectWizardBase
    {
        public UnidriveE300ProjectWizard()
        {

        }

        protected override int DeviceType => 43000;

        protected override string DeviceId => "1060 0051";

        protected override bool IsDriveSelectionMode => false;
    }
}
