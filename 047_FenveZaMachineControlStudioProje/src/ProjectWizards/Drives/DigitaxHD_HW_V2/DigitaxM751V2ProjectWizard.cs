/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.DigitaxHD_HW_V2
{
    [TypeGuid("{7902A354-F8F6-447B-ABC1-77FB4F3369B7}")]
    class DigitaxM751V2ProjectWizard : DriveProjectWizardBase
    {
        public DigitaxM751V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0078";
    }
}
