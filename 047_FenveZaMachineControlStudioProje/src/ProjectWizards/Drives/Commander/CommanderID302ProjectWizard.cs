/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.Commander
{
    [TypeGuid("{20F9435D-300E-4C4B-8927-B89B090A0D71}")]
    public class CommanderID302ProjectWizard : DriveProjectWizardBase
    {
        public CommanderID302ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0029";
    }
}
