// Stand-in for the maker's project-builder contract: one module of a coupler, online and in the
// project.
namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public interface ICouplerModuleDeviceResolver : IDeviceResolver
    {
        uint OnlineModuleId { get; }

        string ProjectDeviceId { get; }
    }
}
