/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{5B056D34-E83A-4BF2-9D38-4F8B5CCF4635}")]
    class UnidriveM608ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM608ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0093";
    }
}
