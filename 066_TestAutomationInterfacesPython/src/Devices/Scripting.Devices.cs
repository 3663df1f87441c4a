using FenveZa.ElreVia.Plugins.Common;
using FenveZa.TestAutomation.Tests;

namespace TestAutomationInterfaces.Python.Devices
{
    /// <summary>
    /// Helper for the ScriptDriver to invoke device related commands.
    /// </summary>
    public interface ITestDeviceObjectScriptDriver
    {
        /// <summary>
        /// Retrieves the guid of the gateway.
        /// </summary>
        string getGatewayGuid();
    }
}
