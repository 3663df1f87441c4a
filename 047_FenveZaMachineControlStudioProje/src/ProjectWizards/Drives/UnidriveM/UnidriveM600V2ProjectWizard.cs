/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{3DEC1584-0D30-499C-A4B1-51485DAF6CC1}")]
    public class UnidriveM600V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM600V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0060";
    }
}
