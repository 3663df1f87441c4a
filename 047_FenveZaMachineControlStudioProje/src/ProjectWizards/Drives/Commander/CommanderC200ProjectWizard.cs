/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.Commander
{
    [TypeGuid("{4223D96E-AEEF-4287-9053-42D67E28B116}")]
    class CommanderC200ProjectWizard : DriveProjectWizardBase
    {
        public CommanderC200ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0053";
    }
}
