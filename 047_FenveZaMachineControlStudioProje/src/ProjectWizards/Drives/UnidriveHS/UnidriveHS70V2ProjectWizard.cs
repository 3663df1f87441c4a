/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveHS
{
    [TypeGuid("{59E2F193-3D7E-41DA-BDE5-5E5C5730AABA}")]
    public class UnidriveHS70V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveHS70V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0071";
    }
}
