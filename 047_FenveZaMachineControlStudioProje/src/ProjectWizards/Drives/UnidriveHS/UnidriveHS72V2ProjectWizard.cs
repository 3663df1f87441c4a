/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveHS
{
    [TypeGuid("{ED5D0A0F-77FC-4FD1-B00B-DF133BDBA93F}")]
    public class UnidriveHS72V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveHS72V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0073";
    }
}
