/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveH
{
    [TypeGuid("{3B8C5071-1411-45EE-BB3C-B14860A8019C}")]
    public class UnidriveH300V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveH300V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0092";
    }
}
