/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.Commander
{
    [TypeGuid("{C53D7962-18AD-4206-8DD1-C63133610CE5}")]
    class CommanderC300ProjectWizard : DriveProjectWizardBase
    {
        public CommanderC300ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0054";
    }
}
