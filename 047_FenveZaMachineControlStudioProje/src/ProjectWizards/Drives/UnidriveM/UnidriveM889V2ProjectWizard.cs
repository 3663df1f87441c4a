/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{338B047C-C25C-462A-B40A-1A1630EA4A4C}")]
    class UnidriveM889V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM889V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0070";
    }
}
