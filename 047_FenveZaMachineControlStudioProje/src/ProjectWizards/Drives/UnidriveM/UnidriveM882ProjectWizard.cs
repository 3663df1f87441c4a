/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{FADF9EF4-206B-4642-9FA6-16FA033727AF}")]
    public class UnidriveM882ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM882ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0042";
    }
}
