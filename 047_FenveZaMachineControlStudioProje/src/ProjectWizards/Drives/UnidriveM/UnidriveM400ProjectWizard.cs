/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveM
{
    [TypeGuid("{AF6F2A14-0EB1-4355-8DA8-42A99E0D3D7E}")]
    public class UnidriveM400ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveM400ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0001";
    }
}
