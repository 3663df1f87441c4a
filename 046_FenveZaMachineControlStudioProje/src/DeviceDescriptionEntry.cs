/*
 * Wraps a device type, id and instance name, holding a device description that is either supplied
 * up front or looked up lazily in the device repository, where the highest installed version for
 * that type and id is chosen.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public class DeviceDescriptionEntry : IDeviceDescriptionEntry
    {
        private IDeviceDescription _deviceDescription = null;

        public IDeviceDescription DeviceDescription
        {
            get
            {
                // Entries built from type and id resolve here on first read; a null lookup result
                // is not stored, so later reads repeat the lookup.
                return _deviceDescription ?? (_deviceDescription = GetDeviceDescription());
            }
        }

        public string Id
        {
            get;
        }

        public string InstanceName
        {
            get;
        }

        public int Type
        {
            get;
        }

        public DeviceDescriptionEntry(IDeviceDescription deviceDescription)
        {
            _deviceDescription = deviceDescription;
            this.Type = deviceDescription.DeviceIdentification.Type;
            this.Id = deviceDescription.DeviceIdentification.Id;
            this.InstanceName = deviceDescription.DeviceInfo.Name.MakeObjectNameValid();

            // The field is already set here, so no repository lookup runs; a non-empty
            // DefaultInstanceName replaces the name taken from DeviceInfo.
            if (this.DeviceDescription.DeviceInfo is IDeviceInfo4 deviceInfo4 && !string.IsNullOrEmpty(deviceInfo4.DefaultInstanceName))
            {
                this.InstanceName = deviceInfo4.DefaultInstanceName.MakeObjectNameValid();
            }
        }

        public DeviceDescriptionEntry(int type, string id, string instanceName)
        {
            this.Type = type;
            this.Id = id;
            this.InstanceName = instanceName.MakeObjectNameValid();
        }

        private IDeviceDescription GetDeviceDescription()
        {
            Version v = new Version();
            foreach (IDeviceDescription9 d in CoreHelper.GetSystemInstance<_3S.ElreVia.DeviceObject.IDeviceRepository3>().GetAllDevices())
            {
                if (d.DeviceIdentification.Type == this.Type &&
                    d.DeviceIdentification.Id == this.Id)
                {
                    Version v2 = Version.Parse(d.DeviceIdentification.Version);
                    if (v2 > v)
                    {
                        v = v2;
                    }
                }
            }
            IDeviceIdentification identification = CoreHelper.GetSystemInstance<_3S.ElreVia.DeviceObject.IDeviceRepository3>().CreateDeviceIdentification(this.Type, this.Id, v.ToString());
            return CoreHelper.GetSystemInstance<_3S.ElreVia.DeviceObject.IDeviceRepository3>().GetDevice(identification);
        }

        public override string ToString()
        {
            if (this.DeviceDescription == null)
            {
                return "Unknown";
            }

            return this.DeviceDescription.DeviceInfo.Name;
        }
    }
}
