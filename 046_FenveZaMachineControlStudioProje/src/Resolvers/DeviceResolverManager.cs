/*
 * Hands out coupler resolvers, building a fresh one on each call, so every pairing of project
 * coupler and scanned coupler is made from their current state.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.NetworkScanner;

namespace FenveZa.MachineControlStudio.ProjectBuilder.Resolvers
{
    [TypeGuid("{F965B8B5-97AC-4E64-89D4-5AFC84C300DD}")]
    public class DeviceResolverManager : IDeviceResolverManager
    {
        public ICouplerDeviceResolver GetCouplerResolver(IDeviceObject projectCoupler, INetworkCoupler coupler)
        {
            return new CouplerDeviceResolver(projectCoupler, coupler);
        }
    }
}
