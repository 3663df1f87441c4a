/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{FEA6D657-3226-49BB-872C-2DD3118A8EEA}")]
    class UnidriveM889ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM889ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0044";
    }
}
