/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveHS
{
    [TypeGuid("{860CF917-F3F0-40BC-B3E9-73011EF82163}")]
    public class UnidriveHS71ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveHS71ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0022";
    }
}
