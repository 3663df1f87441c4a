/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{1BD2D606-13E5-4095-98BD-205D978B25C5}")]
    class UnidriveM709V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM709V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0065";
    }
}
