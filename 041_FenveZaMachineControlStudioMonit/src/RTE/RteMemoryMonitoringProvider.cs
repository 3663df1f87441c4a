using FenveZa.MachineControlStudio.MonitoringProviders.Generic;
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.MonitoringProviders.RTE
{
    /// <summary>
    /// This class provides access to a limited set of predefined memory usage properties contained within in a rte
    /// application program image. This is the RTE specific IMemoryMonitoringProvider
    /// which implements GenericMemoryMonitoringProvider.
    /// </summary>
    [TypeGuid("{2173D9A4-43A2-4456-8768-DEF7C65E383A}")]
    public class RteMemoryMonitoringProvider : GenericMemoryMonitoringProvider
    {
        public override string GetName(int memoryArea)
        {
            // Areas 0 to 2 have fixed RTE names; any other index gets the generic name from the
            // base class.
            switch (memoryArea)
            {
                case 0:
                    return "Program + Data";
                case 1:
                    return "Retain";
                case 2:
                    return "Persist";
            }

            return base.GetName(memoryArea);
        }
    }
}
