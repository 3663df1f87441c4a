// Stand-in for the maker's project-builder contract: resolves the modules of a project's I/O
// coupler against the modules of the coupler found online.
using System.Collections.Generic;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public interface ICouplerDeviceResolver : IDeviceResolver
    {
        IEnumerable<ICouplerModuleDeviceResolver> ModuleResolvers { get; }
    }
}
