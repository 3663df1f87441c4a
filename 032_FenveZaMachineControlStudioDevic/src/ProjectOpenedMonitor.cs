using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;

using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.DeviceSupport.IPC.Properties;

namespace FenveZa.MachineControlStudio.DeviceSupport.IPC
{
    /// <summary>
    /// Object responsible for monitoring for when the primary project is switched.
    /// </summary>
    [SystemInterface("FenveZa.IndustrialPCSupport.SystemEventHandlers.ProjectOpenedMonitor")]
    [TypeGuid("{242C5A1A-F116-4749-9B71-55027B648B94}")]
    internal class ProjectOpenedMonitor : SystemInstanceEventHandlerBase
    {
        /// <summary>
        /// Indicates the required state for the instance to initialize itself
        /// </summary>
        protected override SystemInstanceFlags WaitFor
        {
            // The handler is attached only once the main UI is up.
            get { return SystemInstanceFlags.UiMain; }
        }

        private void Projects_AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            try
            {
                // A switch to no primary project, such as closing the project, needs no gateway
                // check.
                if (newProject == null)
                {
                    return;
                }

                var gateways = new List<IGateway>(SystemInstances.OnlineMgr.GetGateways());

                // Do not try to add the ElreVia gateway if it already exists
                if (gateways.Any(g => g.DriverGuid == ObjectGuids.Elrevia.GatewayDriver))
                {
                    return;
                }

                // The driver can be absent from this installation, in which case nothing is added
                // and the check runs again on the next project switch.
                var driver = SystemInstances.OnlineMgr.GetGatewayDriver(ObjectGuids.Elrevia.GatewayDriver);
                if (driver != null)
                {
                    gateways.Add(SystemInstances.OnlineMgr.AddGateway(Resources.ElreviaGatewayName, ObjectGuids.Elrevia.GatewayDriver, driver.CreateParams()));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Method called after starting instance.
        /// </summary>
        protected override void OnInitialize()
        {
            // The handler runs on every later switch of the primary project, not just the first
            // one.
            SystemInstances.Engine.Projects.AfterPrimaryProjectSwitched += Projects_AfterPrimaryProjectSwitched;
        }
    }
}
