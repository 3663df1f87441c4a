/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{D05F6DE2-73A6-45F6-B3FD-B8961411ECFE}")]
    public class UnidriveM881ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM881ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0041";
    }
}
