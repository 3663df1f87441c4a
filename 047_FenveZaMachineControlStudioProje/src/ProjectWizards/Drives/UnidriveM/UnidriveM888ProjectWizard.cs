/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{1EB08792-162D-4AEA-8698-2B5C398B5761}")]
    class UnidriveM888ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM888ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0043";
    }
}
