/*
 * Option module project wizard that supplies three fixed overrides: device type 43000, a device id
 * string, and drive selection mode turned off, unlike the MCi wizards, which turn it on.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveE
{
    [TypeGuid("{120072BA-56C4-478C-8659-C744D760514A}")]
    public class UnidriveE200ProjectWizard : OptionModuleProjectWizardBase
    {
        public UnidriveE200ProjectWizard()
        {
        }

        protected override int DeviceType => 43000;
        
        protected override string DeviceId => "1060 0050";

        protected override bool IsDriveSelectionMode => false;
    }
}
