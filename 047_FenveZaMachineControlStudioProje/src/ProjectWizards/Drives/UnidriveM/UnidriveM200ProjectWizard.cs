/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{74581AE0-F6AF-4DD1-86CA-AC7F1BBDD047}")]
    public class UnidriveM200ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM200ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0013";
    }
}
