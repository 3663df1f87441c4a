/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveF
{
    [TypeGuid("{2A98D49D-11CC-4210-92A2-FBB20C384CB6}")]
    public class PumpDriveF600V2ProjectWizard : DriveProjectWizardBase
    {
        public PumpDriveF600V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0090";
    }
}
