/*
 * Public drive project wizard with an empty constructor that overrides just the device id string
 * and inherits all other behaviour from DriveProjectWizardBase.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Drives.UnidriveHS
{
    [TypeGuid("{158D3784-313B-4EF5-B4C5-594500EF1257}")]
    public class UnidriveHS71V2ProjectWizard : DriveProjectWizardBase
    {
        public UnidriveHS71V2ProjectWizard()
        {
        }

        protected override string DeviceId => "1060 0072";
    }
}
