/*
 * Declares what scripts can do with an IO coupler: list its current modules, and scan for modules
 * either asynchronously by IP address or synchronously with a timeout.
 */
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicDataInterfaces.Python.Devices
{
    public interface IScriptIoCoupler
    {
        List<IScriptIoModule> GetCurrentIoModules();

        void ScanForModulesAsync(
            string couplerIpAddress );

        object[] ScanForModulesSync(
            int timeout,
            bool populate );

        object[] GetScannedModules( bool populate );

        int ScannedModuleCount { get; }
    }
}
