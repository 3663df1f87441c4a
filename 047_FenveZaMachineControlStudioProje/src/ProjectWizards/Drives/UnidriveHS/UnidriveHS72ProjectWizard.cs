/*
 * Drive project wizard with an empty constructor and one override, a fixed device id string; all
 * other behaviour is inherited.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveHS
{
    [TypeGuid("{506A9474-4F00-44AD-9449-FF7CD849FA5A}")]
    public class UnidriveHS72ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveHS72ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0023";
    }
}
