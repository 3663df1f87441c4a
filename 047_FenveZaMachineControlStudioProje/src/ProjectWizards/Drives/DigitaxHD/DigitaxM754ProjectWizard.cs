/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.DigitaxHD
{
    [TypeGuid("{64E954E4-D335-4E4E-9851-4E0632C45CF8}")]
    class DigitaxM754ProjectWizard : DriveProjectWizardBase
    {
        public DigitaxM754ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0032";
    }
}
