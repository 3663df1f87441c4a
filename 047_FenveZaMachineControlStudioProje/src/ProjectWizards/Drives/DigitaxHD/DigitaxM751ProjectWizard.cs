/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.DigitaxHD
{
    [TypeGuid("{D84855A8-6BED-4166-9C9F-C6A51C5CF194}")]
    class DigitaxM751ProjectWizard : DriveProjectWizardBase
    {
        public DigitaxM751ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0031";
    }
}
