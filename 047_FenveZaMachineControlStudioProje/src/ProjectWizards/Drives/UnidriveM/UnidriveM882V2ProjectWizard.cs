/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{6E8F42EC-C395-4FEA-BD57-6C41840863F1}")]
    public class UnidriveM882V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM882V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0068";
    }
}
