/*
 * Registers the scripting objects when the script engine loads this driver: the link manager and
 * the link monitor, each built with the same executor.
 */
using FenveZa.OfflineCyclicData.Python.Monitoring;
using FenveZa.OfflineCyclicDataInterfaces.Python;
using FenveZa.OfflineCyclicDataInterfaces.Python.Monitoring;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ScriptEngine;

namespace FenveZa.OfflineCyclicData.Python
{
    /// <summary>
    /// Offline cyclic script driver.
    /// </summary>
    [TypeGuid("{DD71BE87-A8D7-40D6-AE05-B4CEE8D9FD45}")]
    public class OfflineCyclicScriptDriver : IScriptDriver
    {
        /// <summary>
        /// Creates Python scripting API.
        /// </summary>
        /// <param name="executor">Provides objects.</param>
        public void OnDriverLoad(IScriptExecutor executor)
        {
            // These strings are the names under which scripts reach the objects, so renaming them
            // changes what scripts must call.
            executor.ProvideObjectForScript("cyclic_link_manager", new ScriptCyclicLinkManager(executor));
            executor.ProvideObjectForScript("ScriptLinkMonitor", new ScriptCyclicLinkMonitor(executor));
        }
    }
}
