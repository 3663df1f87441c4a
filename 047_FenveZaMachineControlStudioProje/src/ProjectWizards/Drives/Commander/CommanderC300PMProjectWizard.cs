/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.Commander
{
    [TypeGuid("{137F80A1-BCAD-4C8D-8E49-55636B3BC2CD}")]
    class CommanderC300PMProjectWizard : DriveProjectWizardBase
    {
        public CommanderC300PMProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0055";
    }
}
