/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{D3A90317-B148-4997-8B8C-8F61346A2E40}")]
    public class UnidriveM702V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM702V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0063";
    }
}
