/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{CED66EB5-96C6-4717-B126-0B8FC6CCC82C}")]
    class UnidriveM888V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM888V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0069";
    }
}
