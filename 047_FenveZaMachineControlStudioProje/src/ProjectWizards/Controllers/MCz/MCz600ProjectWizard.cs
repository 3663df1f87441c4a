/*
 * Binds the controller project wizard to one fixed device id and tags the type with its own GUID.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Controllers.MCz
{
    [TypeGuid("{F7FFD62A-6BF0-4433-8059-2D87708CC29B}")]
    public class MCz600ProjectWizard : ControllerProjectWizardBase
    {
        protected override string DeviceId => "1060 1000";
    }
}
