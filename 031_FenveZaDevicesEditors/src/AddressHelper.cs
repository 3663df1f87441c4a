/*
 * Thin static front to the system's auto-address helper: each call resolves that instance again
 * through CoreHelper and passes its arguments on unchanged, so nothing is cached here.
 */
using System;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.Comms.Address;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Devices.Editors
{
    /// <summary>The addresses of devices and their slots, as the comms part's address helper gives them.</summary>
    internal static class AddressHelper
    {
        /// <summary>
        /// The instance is looked up on every access, so callers get whatever instance the system
        /// holds at that moment.
        /// </summary>
        private static IAutoAddressHelper Helper => CoreHelper.GetSystemInstance<IAutoAddressHelper>();

        public static ICTDeviceAddress GetNextAddress(IDeviceObject device) => Helper.GetNextAddress(device);

        public static void SetSlotAddress(int projectHandle, Guid objectGuid, ICTDeviceAddress parentAddress) => Helper.SetSlotAddress(projectHandle, objectGuid, parentAddress);

        public static void SetParentDriveAddress(int projectHandle, Guid slotDeviceId, ICTDeviceAddress slotAddress) => Helper.SetParentDriveAddress(projectHandle, slotDeviceId, slotAddress);
    }
}
