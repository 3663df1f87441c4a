/*
 * Finds device descriptions and identifications in the device catalogue, either by id and type
 * together or by id alone, and derives a display name from the match. The identification lookups
 * and the name lookup all reuse the two description searches.
 */
using _3S.ElreVia.DeviceObject;

using System.Linq;

using FenveZa.ElreVia.Comms.Address;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Identifiers;
using FenveZa.MachineControlStudio.ProjectBuilder;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    /// <summary>
    /// Lookups over the device catalogue in DeviceHelper.FenveZaDevices; every lookup returns the
    /// first match and null when none matches.
    /// </summary>
    internal static class AppsModuleHelper
    {
        public static IDeviceDescription GetCtDeviceDescription(string deviceId, int deviceType)
        {
            // Both type and id must match. A catalogue entry with the same id but another type is
            // skipped.
            return DeviceHelper.FenveZaDevices.Values.FirstOrDefault(d => d.DeviceIdentification.Type == deviceType && d.DeviceIdentification.Id == deviceId);
        }

        public static IDeviceDescription GetCtDeviceDescriptionFromIdOnly(string deviceId)
        {
            // The type is ignored here, so when several catalogue entries share an id, the one
            // returned is the first in the dictionary's enumeration order.
            return DeviceHelper.FenveZaDevices.Values.FirstOrDefault(d => d.DeviceIdentification.Id == deviceId);
        }

        public static _3S.ElreVia.Core.Device.IDeviceIdentification GetCtDeviceIdentificationFromIdOnly(string deviceId)
        {
            return GetCtDeviceDescriptionFromIdOnly(deviceId)?.DeviceIdentification;
        }

        public static _3S.ElreVia.Core.Device.IDeviceIdentification GetCtDeviceIdentification(string deviceId, int deviceType)
        {
            return GetCtDeviceDescription(deviceId, deviceType)?.DeviceIdentification;
        }

        public static string GetName(string deviceId, int deviceType)
        {
            var description = GetCtDeviceDescription(deviceId, deviceType);
            // A missing device yields the literal "Unknown" instead of null, so callers can
            // display the result directly.
            return description != null ? description.DeviceInfo.Name : "Unknown";
        }
    }
}
