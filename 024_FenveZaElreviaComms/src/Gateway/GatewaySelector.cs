/*
 * Restricts CT targets to the CT gateway in the device communication editor.
 * GetCustomGatewayDriver picks the driver whose Guid matches GatewayDriver's and reports the CT
 * gateway name. GetCustomGateways returns the list unchanged for non-CT targets and filters it
 * down to CT gateways otherwise. When no CT gateway exists, it tries to add one through the online
 * manager.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceCommunicationEditor;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.ElreVia.Comms.Gateway
{
    [TypeGuidAttribute("{C30C07C9-683E-4472-941D-2F9D209D9DC1}")]
    public class GatewaySelector : ICustomGatewaySelector
    {
        /// <summary>
        /// Bit mask for CT targets: a target id counts as CT only if all of these bits are set.
        /// </summary>
        private const long CTTargetId = 0x10600000;

        private static readonly Guid CTGatewayDriverGuid = GatewayDriver.CTGatewayDriverGuid;
        private static readonly string CTGatewayName = GatewayDriver.CTGatewayName;

        public IGatewayDriver GetCustomGatewayDriver(IGatewayDriver[] drivers, out string stGatewayName)
        {
            // The name is set even when no driver matches and null is returned.
            stGatewayName = CTGatewayName;
            foreach (IGatewayDriver d in drivers)
            {
                if (d.DriverGuid == CTGatewayDriverGuid)
                {
                    return d;
                }
            }

            return null;
        }

        /// <summary>
        /// A target id of -1, or one missing any bit of CTTargetId, gets the input array back
        /// unchanged. For example, 0x10600005 &amp; 0x10600000 equals the mask, so it is a CT
        /// target, while 0x10000005 is not.
        /// </summary>
        public IGateway[] GetCustomGateways(IGateway[] gateways, long lTargetId, long lTargetType)
        {
            // Only targets of our own are restricted to our gateway.
            if ((lTargetId == -1) || ((lTargetId & CTTargetId) != CTTargetId))
            {
                return gateways;
            }

            var rtnGateways = new System.Collections.Generic.List<IGateway>();

            foreach (IGateway g in gateways)
            {
                if (g.DriverGuid == CTGatewayDriverGuid)
                {
                    rtnGateways.Add(g);
                }
            }

            // create if required
            if (rtnGateways.Count == 0)
            {
                try
                {
                    IGatewayDriver driver = SystemInstances.OnlineMgr.GetGatewayDriver(CTGatewayDriverGuid);
                    if (driver != null)
                    {
                        // The new gateway is registered under the CT name with the driver's
                        // default parameters.
                        IGateway gateway = SystemInstances.OnlineMgr.AddGateway(CTGatewayName, CTGatewayDriverGuid, driver.CreateParams());
                        // The new gateway is placed first, followed by the filtered gateways.
                        var allGateways = new System.Collections.Generic.List<IGateway>(gateways.Length + 1) { gateway };
                        // rtnGateways is empty on this path, so the result holds only the new
                        // gateway.
                        allGateways.AddRange(rtnGateways);
                        return allGateways.ToArray();
                    }
                }
                catch
                {
                    // If the gateway can't be created then swallow the exception.
                }
            }

            // If no driver is registered or creation throws, CT targets get an empty array.
            return rtnGateways.ToArray();
        }
    }
}
