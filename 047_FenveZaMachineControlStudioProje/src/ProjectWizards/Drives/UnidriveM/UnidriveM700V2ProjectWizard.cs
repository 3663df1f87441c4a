/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{0A2CF085-3928-4272-8BBE-FA6FB940DF8B}")]
    public class UnidriveM700V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM700V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0061";
    }
}
