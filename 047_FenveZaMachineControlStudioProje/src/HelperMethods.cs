using System;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.CommsServer;
// using FenveZa.Common; (not in the repository; nothing of it is used)
using FenveZa.ElreVia.Comms.Address;
using FenveZa.Common.WPFUserControls.Views;
using FenveZa.Common.WPFUserControls.ViewModels;
using FenveZa.Connection;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.ProjectBuilder;
using FenveZa.OfflineCyclicData.Devices;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
namespace FenveZa.MachineControlStudio.ProjectWizards
{
    /// <summary>
    /// Some helpful methods for project wizards.
    /// </summary>
    public static class HelperMethods
    {
        /// <summary>
        /// Cached after the first successful lookup; stays null until the factory instance is
        /// actually obtained.
        /// </summary>
        private static IDeviceDescriptionEntryFactory _deviceDescriptionEntryFactory;

        /// <summary>
        /// Gets the minimum DDF version.
        /// </summary>
        internal static Version MinimumDdfVersionForPlcOpen
        {
            get
            {
                // A new instance is returned on each read, so callers may compare or modify it
                // without affecting others.
                return new Version(1, 9, 0, 0);
            }
        }

        /// <summary>
        /// Gets the device description entry factory.
        /// </summary>
        /// <value>The device description entry factory.</value>
        public static IDeviceDescriptionEntryFactory DeviceDescriptionEntryFactory
        {
            get
            {
                // Lazy creation on first access. If the safe creation returns null, the lookup is
                // simply retried on the next read.
                return _deviceDescriptionEntryFactory
                       ?? (_deviceDescriptionEntryFactory =
                           CoreHelper.CreateInstanceSafe<IDeviceDescriptionEntryFactory>(
                               ObjectGuids.Mcs.DeviceDescriptionEntryFactory));
            }
        }
    }
}
