/*
 * Drive project wizard that supplies a fixed device id string to DriveProjectWizardBase and
 * inherits everything else unchanged.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.KB
{
    [TypeGuid("{C85F22B2-48B2-4455-AC5A-161477F7E848}")]
    public class KBG2ProjectWizard : DriveProjectWizardBase
    {
        public KBG2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0037";
    }
}
