/*
 * Drive project wizard that supplies a fixed device id string to DriveProjectWizardBase and
 * inherits everything else unchanged.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.KB
{
    [TypeGuid("{260972CE-A250-4DAC-B4FF-EE602EB3E3DE}")]
    public class KBG3ProjectWizard : DriveProjectWizardBase
    {
        public KBG3ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0038";
    }
}
