/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{6027EA14-9032-48FF-97AD-7446F352800D}")]
    class UnidriveM708ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM708ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0035";
    }
}
