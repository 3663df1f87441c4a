/*
 * Removes test devices once the base handler reports the device repository available. In each
 * repository source it deletes devices whose Id starts with "1060" and whose version build or
 * revision is 90 or more, then rebuilds the device cache. Any exception ends the pass silently.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using System;

namespace FenveZa.Elrevia.Customisation.SystemEventHandlers
{
    [SystemInterface("FenveZa.Elrevia.Customisation.SystemEventHandlers.DeviceRepositoryCustomization")]
    [TypeGuid("{4B7BCF4A-BA5B-4F33-B1EE-3C0BABBD52E5}")]
    class DeviceRepositoryCustomization : BaseSystemEventHandler
    {
        internal override void Init()
        {
            // anything required after Engine components are loaded (IDeviceRepository available)
            try
            {
                RemoveTestDevices();
            }
            catch (Exception)
            {
            }
        }

        private void RemoveTestDevices()
        {
            if (DeviceRepository != null)
            {
               foreach (IRepositorySource source in DeviceRepository.Sources)
                {
                    foreach (IDeviceDescription device in DeviceRepository.GetAllDevices(source))
                    {
                        if (device.DeviceIdentification.Id.StartsWith("1060"))
                        {
                            Version ver = new Version(device.DeviceIdentification.Version);
                            if (ver.Build >= 90 || ver.Revision >= 90)
                            {
                                DeviceRepository.RemoveDevice(device.DeviceIdentification, source);
                            }
                        }
                    }
                }
                DeviceRepository.RebuildDeviceCache();
            }
        }
    }
}
