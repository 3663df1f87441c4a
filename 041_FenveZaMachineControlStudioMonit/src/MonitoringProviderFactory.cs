using System;
using System.Linq;
using System.Xml;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.MonitoringProviders.NGA;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    [TypeGuid("{D5DC178C-CC27-4555-BDAE-DBDBF63A572C}")]
    public class MonitoringProviderFactory : IMonitoringProviderFactory
    {
        /// <summary>
        /// This is used to maintain any MCS1.13.0 and 1.14.0 projects.  It really should not be used as the resource
        /// monitor plug-ins have been separated out from the runtimes.
        /// </summary>
        /// <param name="deviceId">The device id of the device below which to look for a controller application</param>
        /// <returns>The GUID of the DUP application resource monitor for a DUP application, otherwise
        /// the GUID of the RTE application resource monitor</returns>
        private Guid GetApplicationMonitoringProviderTypeBackwardsCompatibility(Guid deviceId)
        {
            // The device type is taken from the first controller application found below the
            // device.
            var appType = GetLegacyDeviceType(deviceId);
            if (appType == CTProgramImageType.DriveUserProgram)
            {
                return ObjectGuids.Mcs.DupApplicationResourceMonitor;
            }
            // Any type other than DUP, including NGA and undefined, maps to the RTE monitor, so
            // this never gives an empty GUID.
            return ObjectGuids.Mcs.RteApplicationResourceMonitor; // default to RTE
        }

        /// <summary>
        /// Reads the monitor GUID from the ResourceMonitor element of the device's custom
        /// description data; Guid.Empty means nothing usable was found.
        /// </summary>
        private Guid GetApplicationMonitoringProviderTypeFromDdf(Guid deviceId)
        {
            var id = Guid.Empty;
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                var device =
                    SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle,
                            deviceId)
                        .Object as IDeviceObject;
                if (device != null)
                {
                    var deviceInterpreter = CoreHelper.GetSystemInstanceSafe<ICTDeviceInterpreter>();
                    if (deviceInterpreter != null)
                    {
                        XmlDocument doc;
                        var devDescription = deviceInterpreter.GetCustomDeviceDataElement(device, out doc);
                        if (devDescription != null)
                        {
                            // Takes the first ResourceMonitor element anywhere below the
                            // description element.
                            var node = devDescription.SelectSingleNode("descendant::ResourceMonitor");
                            if (node != null && node.InnerText != String.Empty)
                            {
                                // A value that does not parse leaves id as Guid.Empty, so the
                                // fallback is used.
                                Guid.TryParse(node.InnerText, out id);
                            }
                        }
                    }
                }
            }

            return id;
        }

        private CTProgramImageType GetLegacyDeviceType(Guid deviceId)
        {
            // Only applications directly under this device are searched; the search stops at
            // nested devices.
            var appId = ProjectHelper.FindAllObjectIdsBelow<IApplicationObject>(deviceId, typeof (IDeviceObject), true)
                .FirstOrDefault();
            if (appId == Guid.Empty)
            {
                return CTProgramImageType.NotCTProgramImage;
            }

            // Assumes a primary project is open; a null project throws here.
            var application =
                SystemInstances.ObjectMgr.GetObjectToRead(
                    SystemInstances.Engine.Projects.PrimaryProject.Handle, appId)
                    .Object as ICTApplication;
            if (application != null)
            {
                return application.ApplicationType;
            }

            return CTProgramImageType.NotCTProgramImage;
        }

        /// <summary>
        /// This is used to maintain any MCS1.13.0 and 1.14.0 projects.  It really should not be used as the resource
        /// monitor plug-ins have been separated out from the runtimes.
        /// </summary>
        /// <param name="deviceId">The id of the device below which to look for a controller application</param>
        /// <returns>The <see cref="Guid"/> of the <see cref="IMemoryMonitoringProvider"/> for the device,
        /// defaulting to the RTE memory resource monitor.</returns>
        private Guid GetMemoryMonitoringProviderTypeBackwardsCompatibility(Guid deviceId)
        {
            var appType = GetLegacyDeviceType(deviceId);
            switch (appType)
            {
                case CTProgramImageType.DriveUserProgram:
                    return ObjectGuids.Mcs.DupMemoryAreaResourceMonitor;
                case CTProgramImageType.NextGenApplicationsModule:
                    return ObjectGuids.Mcs.NgaMemoryResourceMonitor;
                default:
                    return ObjectGuids.Mcs.RteMemoryResourceMonitor; // default to RTE
            }
        }

        /// <summary>
        /// Always empty, so memory monitors always come from the legacy type lookup.
        /// </summary>
        private Guid GetMemoryMonitoringProviderTypeFromDdf(Guid deviceId)
        {
            // Expecting no externalised IMemoryMonitoringProviders.
            return Guid.Empty;
        }

        /// <summary>
        /// Instantiate and (optionally) initialize an <see cref="IApplicationMonitoringProvider"/>.
        /// </summary>
        /// <param name="deviceId">The id of the device below which the application to provide monitoring for can be found</param>
        /// <param name="applicationId">The id of the application for which resources to monitor</param>
        /// <param name="initialize">Indicate whether the resource monitor should be created and initialized.</param>
        /// <returns>Instance of a <see cref="IApplicationMonitoringProvider"/> or null if failed.</returns>
        public IApplicationMonitoringProvider CreateApplicationMonitoringProvider(Guid deviceId, Guid applicationId,
            bool initialize)
        {
            Guid id = GetApplicationMonitoringProviderTypeFromDdf(deviceId);
            if (id == Guid.Empty)
            {
                id = GetApplicationMonitoringProviderTypeBackwardsCompatibility(deviceId);
            }

            // Not reached by the current fallback, which always returns a GUID, but kept for a
            // lookup that might return empty.
            if (id == Guid.Empty)
            {
                return null;
            }

            // Creation of the requested instance.
            IApplicationMonitoringProvider instance =
                ComponentManager.Singleton.InstanceFactory.CreateInstance<IApplicationMonitoringProvider>(id,
                    new NewestVersionConstraint());

            // if caller wishes, initialize the instance.
            if (initialize)
            {
                // Without initialize a null instance is returned as null; with initialize a failed
                // Initialize also gives null.
                if (instance == null || !instance.Initialize(applicationId))
                {
                    return null;
                }
            }

            return instance;
        }

        public IMemoryMonitoringProvider CreateMemoryMonitoringProvider(Guid deviceId, bool initialize)
        {
            Guid id = GetMemoryMonitoringProviderTypeFromDdf(deviceId);
            if (id == Guid.Empty)
            {
                id = GetMemoryMonitoringProviderTypeBackwardsCompatibility(deviceId);
            }

            if (id == Guid.Empty)
            {
                return null;
            }

            // Creation of the requested instance.
            IMemoryMonitoringProvider instance =
                ComponentManager.Singleton.InstanceFactory.CreateInstance<IMemoryMonitoringProvider>(id,
                    new NewestVersionConstraint());

            // if caller wishes, initialize the instance.
            if (initialize)
            {
                if (instance == null || !instance.Initialize(deviceId))
                {
                    return null;
                }
            }

            return instance;
        }

        public IStorageMonitoringProvider CreateStorageMonitoringProvider(Guid deviceId)
        {
            var id = Guid.Empty;
            var appType = GetLegacyDeviceType(deviceId);
            // Storage monitoring is created only for devices whose first application is NGA; every
            // other device gets null.
            if (appType == CTProgramImageType.NextGenApplicationsModule) // Only for NGA devices.
            {
                id = NgaStorageMonitoringProvider.TypeGuid;
            }

            if (id != Guid.Empty)
            {
                // Creation of the requested instance.
                var instance =
                    ComponentManager.Singleton.InstanceFactory.CreateInstance<IStorageMonitoringProvider>(id,
                        new NewestVersionConstraint());
                if (instance != null)
                {
                    // Storage monitors are always initialised, and the result of Initialise is not
                    // checked.
                    instance.Initialise(deviceId);
                    return instance;
                }
            }
            return null;
        }
    }
}
