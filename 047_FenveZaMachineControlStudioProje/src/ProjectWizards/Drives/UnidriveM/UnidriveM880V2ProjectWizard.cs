/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{0D309829-1C28-4CD0-A0B0-4116236CB6F1}")]
    public class UnidriveM880V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM880V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0066";
    }
}
