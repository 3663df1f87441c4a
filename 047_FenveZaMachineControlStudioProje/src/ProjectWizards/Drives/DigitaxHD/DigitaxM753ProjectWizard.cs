/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.DigitaxHD
{
    [TypeGuid("{9BEE16DB-9BC9-4AA4-B4A5-FC05114DDC08}")]

    class DigitaxM753ProjectWizard : DriveProjectWizardBase
    {
        public DigitaxM753ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0007";
    }
}
