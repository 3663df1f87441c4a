/*
 * Option module project wizard that supplies three fixed overrides: device type 43000, a device id
 * string, and drive selection mode turned off, unlike the MCi wizards, which turn it on.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveH
{
    [TypeGuid("{85DC3077-1C17-4CFD-AB67-ECA487127AEE}")]
    public class UnidriveH300ProjectWizard : OptionModuleProjectWizardBase
    {
        public UnidriveH300ProjectWizard()
        {
        }

        protected override int DeviceType => 43000;
        
        protected override string DeviceId => "1060 0052";

        protected override bool IsDriveSelectionMode => false;
    }
}
