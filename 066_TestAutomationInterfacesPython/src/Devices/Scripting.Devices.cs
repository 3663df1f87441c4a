using FenveZa.Elrevia.Plugins.Common;
using FenveZa.TestAutomation.Tests;
using FenveZa.VisualStudio.TFS;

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
