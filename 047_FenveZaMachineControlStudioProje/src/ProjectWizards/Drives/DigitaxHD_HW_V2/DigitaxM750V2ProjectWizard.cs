/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.DigitaxHD_HW_V2
{
    [TypeGuid("{CA0007D6-03BA-4BFE-8BA8-CDE6D8639194}")]
    class DigitaxM750V2ProjectWizard : DriveProjectWizardBase
    {
        public DigitaxM750V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0077";
    }
}
