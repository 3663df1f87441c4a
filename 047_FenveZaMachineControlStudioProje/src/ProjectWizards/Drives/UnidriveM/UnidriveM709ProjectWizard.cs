/*
 * Internal drive project wizard whose only own setting is a fixed device id string; everything
 * else is inherited from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{22C35F6A-4796-4DDC-8454-75EFC0FEB307}")]
    class UnidriveM709ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM709ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0036";
    }
}
