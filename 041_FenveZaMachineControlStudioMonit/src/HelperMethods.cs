using System;
using FenveZa.ElreVia.Comms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    public static class HelperMethods
    {
        public static IParameterValueManager GetApplicationParameterValueManager(IApplicationObject application)
        {
            // Applications that are not ICTApplication give null rather than an exception.
            if (!(application is ICTApplication))
            {
                return null;
            }

            // -------------------------------------
            // For DUP applications
            // the online application is available in this project.
            // -------------------------------------
            if (((ICTApplication) application).ApplicationType == CTProgramImageType.DriveUserProgram)
            {
                // The cast to IOnlineApplicationObject assumes every DUP application also
                // implements it; otherwise this throws InvalidCastException.
                var online =
                    SystemInstances.OnlineMgr.GetApplication(
                        ((IOnlineApplicationObject) application).ApplicationGuid);
                // DUP Apps r available in this project
                if (online is IParameterValueManagerProvider)
                {
                    // For DUP the manager comes from the online application in this project, with
                    // no connection to open or close.
                    return (online as IParameterValueManagerProvider).GetParameterValueManager();
                }
                throw new InvalidOperationException(
                    "DUP Online Application no longer supports the IParameterValueManagerProvider interface.");
            }

            /*else Assume NGA Application and get actual (live on the controller) available parameter values
             * for that application rather than using potentially stale or out of sync
             * parameter values available from the local project*/
            var service = GetNgaOnlineService(application);
            if (service == null)
            {
                throw new InvalidOperationException(
                    "Can not obtain an online service for non ct application");
            }
            IParameterValueManager manager;
            try
            {
                manager = service.GetParameterValueManager();
                if (manager == null)
                {
                    throw new InvalidOperationException(
                        "Can not obtain an parameter manager for ct application");
                }
            }
            finally
            {
                // Disconnect runs whether or not a manager is obtained.
                service.Disconnect(); // Failure to disconnect can break comms with Safety Markers
            }
            return manager;
        }

        /// <summary>
        /// Creates a new service instance each call and connects to the address of the nearest
        /// device above the application; the caller owns the connection and must disconnect it.
        /// </summary>
        public static INgaOnlineService GetNgaOnlineService(IApplicationObject application)
        {
            var ngaService = ComponentManager.Singleton.CreateInstance<INgaOnlineService>(ObjectGuids.Mcs.NgaOnlineService);
            var device = ProjectHelper.FindObjectAbove<IDeviceObject>(application);
            if (device != null && ngaService.Connect(device.CommunicationSettings.Address))
            {
                return ngaService;
            }
            throw new InvalidOperationException("Can not obtain a NGA service");
        }
    }
}
