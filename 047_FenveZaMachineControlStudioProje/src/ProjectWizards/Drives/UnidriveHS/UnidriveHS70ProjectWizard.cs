/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveHS
{
    [TypeGuid("{A79C779C-46FE-466A-A1D2-B7C4D7D989F5}")]
    public class UnidriveHS70ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveHS70ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0021";
    }
}
