/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{8A2D1BE9-C672-49FE-AB76-9BD17D2D4918}")]
    public class UnidriveM880ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM880ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0040";
    }
}
