/*
 * Reacts to every switch of the primary project by stopping monitoring, then, when the
 * create-network option is on, making sure the new project has a link network. A non-null project
 * that is not a library and has no ILinkNetwork gets one network. That network is built by a
 * factory looked up by a fixed GUID and added at the root under the resource name. Any exception
 * is rethrown unchanged.
 */
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Networks;
using FenveZa.OfflineCyclicData.Options;
using FenveZa.OfflineCyclicData.Properties;


namespace FenveZa.OfflineCyclicData.SystemEventHandlers
{
    [TypeGuid("{824E0181-BECC-411E-A1B2-81860D3F219E}")]
    [SystemInterface("FenveZa.OfflineCyclicData.SystemEventHandlers.OnProjectSwitch")]
    internal class OnProjectSwitch : ISystemInstanceRequiresInitialization
    {
        #region helpers
        private static IObjectManager22 ObjMgr
        {
            get
            {
                return APEnvironment.ObjectMgr;
            }
        }
        #endregion

        #region ISystemInstanceRequiresInitialization Members

        public void OnAllSystemInstancesAvailable()
        {
            // Registration happens here once, so only switches after initialization are handled.
            _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            try
            {
                // Monitoring stops before the option check, so it stops on every switch even when
                // no network is created.
                CyclicSysInstances.MonitorManager.StopMonitoring();

                if (!OptionManager.GetCreateNetworkOnNewProject())
                {
                    return;
                }

                // A null new project, or one treated as a library, gets no network.
                if (newProject != null && !IsLibrary(newProject))
                {
                    // Add a network to the new project if it contains none.
                    if (!ProjectHelper.FindAllObjects<ILinkNetwork>().Any())
                    {
                        // TryCreateInstance can yield null, in which case the switch completes
                        // without adding anything.
                        IObjectFactory factory = ComponentManager.Singleton.TryCreateInstance<IObjectFactory>(new Guid("{05EECE60-E7A6-478B-B238-9D5F6F8C080C}"));
                        if (factory != null)
                        {
                            ILinkNetwork newNetwork = (ILinkNetwork)factory.Create();

                            if (newNetwork != null)
                            {
                                // Add network at the root level.
                                ObjMgr.AddObject(newProject.Handle, Guid.Empty, Guid.NewGuid(), newNetwork, CommonResources.RealtimeNetworkName, -1);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static bool IsLibrary(IProject newProject)
        {
            // Either the project's Library flag or ".library" anywhere in its path counts, so a
            // path ending in "Motion.library" is treated as a library.
            return newProject.Library || newProject.Path.Contains(".library");
        }
        #endregion
    }
}
