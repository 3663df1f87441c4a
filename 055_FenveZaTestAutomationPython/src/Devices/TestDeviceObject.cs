/*
 * Lets test scripts find the gateway to use for devices by scanning the gateways known to the
 * online manager and returning the GUID, as text, of the first one whose driver name is one of two
 * fixed names.
 */
using _3S.ElreVia.ScriptEngine;

using _3S.ElreVia.Core.Objects;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;



using _3S.ElreVia.Utilities;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core.LanguageModel;






namespace FenveZa.TestAutomation.Python.Devices
{
    public class TestDeviceObject : TestAutomationInterfaces.Python.Devices.ITestDeviceObjectScriptDriver
    {
        /// <summary>
        /// A single shared instance that the rest of the assembly can hand out.
        /// </summary>
        internal static readonly TestDeviceObject Instance = new TestDeviceObject();

        public string getGatewayGuid()
        {
            IGateway[] arrGateway = SystemInstances.OnlineMgr.GetGateways();

            // Stays empty, and is returned as such, when no gateway matches.
            string sGatewayUID = string.Empty;
            foreach (IGateway gw in arrGateway)
            {
                if (gw.DriverName == "CT Gateway" || gw.DriverName == "Drives & Options Gateway")
                {
                    sGatewayUID = gw.GatewayGuid.ToString();

                    // Stops at the first match whose GUID text is not empty.
                    if (!string.IsNullOrEmpty(sGatewayUID))
                        break;
                }
            }

            return sGatewayUID;
        }
    }
}
