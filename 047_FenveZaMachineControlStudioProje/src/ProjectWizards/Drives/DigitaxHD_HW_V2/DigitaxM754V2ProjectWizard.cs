/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.DigitaxHD_HW_V2
{
    [TypeGuid("{BE27B079-DA4D-47DF-87A6-4E5C6F6E8D96}")]
    class DigitaxM754V2ProjectWizard : DriveProjectWizardBase
    {
        public DigitaxM754V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0080";
    }
}
