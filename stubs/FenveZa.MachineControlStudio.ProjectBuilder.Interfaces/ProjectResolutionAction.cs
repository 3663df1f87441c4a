// Stand-in for the maker's project-builder contract: what resolving a project device against the
// device found online does.
namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public enum ProjectResolutionAction
    {
        Ok,
        Add_unknown_device,
        Remove_module,
        Replace_unknown_device,
        Replace_module,
        Out_of_Scope
    }
}
