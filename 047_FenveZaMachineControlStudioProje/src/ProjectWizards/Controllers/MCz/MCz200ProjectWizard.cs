/*
 * Binds the controller project wizard to one fixed device id and tags the type with its own GUID.
 */
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Controllers.MCz
{
    [TypeGuid("{82D8EB48-4B02-4CBD-98F0-F70D6393715E}")]
    public class MCz200ProjectWizard : ControllerProjectWizardBase
    {
        protected override string DeviceId => "1060 1001";

    }
}
