/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{F75315E3-3CD2-459F-918E-ABDBC68458FC}")]
    public class UnidriveM702ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM702ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0012";
    }
}
