// Stand-in for the maker's project-builder contract: gives the resolver of a project's coupler and
// the coupler found online.
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.NetworkScanner;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public interface IDeviceResolverManager
    {
        ICouplerDeviceResolver GetCouplerResolver(IDeviceObject projectCoupler, INetworkCoupler coupler);
    }
}
