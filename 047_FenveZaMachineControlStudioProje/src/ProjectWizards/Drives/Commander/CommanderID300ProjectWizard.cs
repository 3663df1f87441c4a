/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.Commander
{
    [TypeGuid("{6BF7C31F-535A-4E3B-BCDF-70AE59F3751C}")]
    public class CommanderID300ProjectWizard : DriveProjectWizardBase
    {
        public CommanderID300ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0028";
    }
}
