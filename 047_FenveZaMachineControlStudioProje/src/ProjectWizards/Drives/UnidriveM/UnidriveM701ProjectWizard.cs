/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{7B82E88E-6203-4B55-890A-AABBF600BDF2}")]
    public class UnidriveM701ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM701ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0011";
    }
}
