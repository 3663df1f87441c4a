/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{6E390BEC-0752-469F-8315-ECC57C64B9A5}")]
    public class UnidriveM600ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM600ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0009";
    }
}
