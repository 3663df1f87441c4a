/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveHS
{
    [TypeGuid("{E0A3A437-ABD5-4814-861A-7C7D1C1C4DAF}")]
    public class UnidriveHS30ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveHS30ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0034";
    }
}
