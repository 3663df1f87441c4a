using FenveZa.MachineControlStudio.MonitoringProviders.Generic;
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.MonitoringProviders.RTE
{
    /// <summary>
    /// This is the RTE specific IApplicationMonitoringProvider
    /// which derives from GenericApplicationMonitoringProvider.
    /// </summary>
    [TypeGuid("{0B8AAF6D-A1D8-4496-83BE-897DD16BB898}")]
    public class RteApplicationMonitoringProvider : GenericApplicationMonitoringProvider
    {
    }
}
