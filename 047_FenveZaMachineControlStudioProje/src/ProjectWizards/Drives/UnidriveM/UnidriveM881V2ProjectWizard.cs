/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{27816A38-7D6D-4513-802D-378B208DD9E3}")]
    public class UnidriveM881V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM881V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0067";
    }
}
