/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.DigitaxHD_HW_V2
{
    [TypeGuid("{B41FA222-24FA-409A-B919-F2B60BB79F65}")]
    class DigitaxM753V2ProjectWizard : DriveProjectWizardBase
    {
        public DigitaxM753V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0079";
    }
}
