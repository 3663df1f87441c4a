/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{B2C5A90A-35FC-4B53-BEA2-4016A9140DF2}")]
    public class UnidriveM700ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM700ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0010";
    }
}
