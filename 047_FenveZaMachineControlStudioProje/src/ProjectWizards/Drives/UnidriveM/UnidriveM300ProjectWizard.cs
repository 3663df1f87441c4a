/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{90C36306-8694-4729-9D97-EEE0A1C59A45}")]
    public class UnidriveM300ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM300ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0015";
    }
}
