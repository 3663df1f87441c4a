/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.Unidrive_HW_V2E
{
    [TypeGuid("{F516C7CF-DEC3-45A3-9237-4D8D7A3212CD}")]
    public class UnidriveE300V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveE300V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0091";
    }
}
