/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{C404ED30-C6F3-41C1-8EBB-8F8331280C78}")]
    public class UnidriveM701V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM701V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0062";
    }
}
