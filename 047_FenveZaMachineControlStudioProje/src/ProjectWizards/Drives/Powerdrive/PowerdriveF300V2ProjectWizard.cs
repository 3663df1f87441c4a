/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.Powerdrive
{
    [TypeGuid("{D2D2F4A8-1AE6-41E3-BB6A-6F8E0332DED0}")]
    public class PowerdriveF300V2ProjectWizard : DriveProjectWizardBase
    {
        public PowerdriveF300V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0074";
    }
}
