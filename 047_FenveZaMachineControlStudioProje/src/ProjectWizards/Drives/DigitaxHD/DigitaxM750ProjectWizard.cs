/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.DigitaxHD
{
    [TypeGuid("{16DEF3A2-B90B-40D1-8CF0-959071B7E1B3}")]
    class DigitaxM750ProjectWizard : DriveProjectWizardBase
    {
        public DigitaxM750ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0030";
    }
}
