/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.Powerdrive
{
    [TypeGuid("{8EFF8CA1-3F2C-43B7-9A22-DC663286FB5C}")]
    public class PowerdriveF300ProjectWizard : DriveProjectWizardBase
    {
        public PowerdriveF300ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0024";
    }
}
