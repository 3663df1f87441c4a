/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{A6A866D9-0D23-46A1-9AE8-524EC16D40A9}")]
    class UnidriveM708V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM708V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0064";
    }
}
