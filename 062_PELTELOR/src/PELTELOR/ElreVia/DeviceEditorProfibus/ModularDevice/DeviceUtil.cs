/*
 * Resolves device objects through the project's object manager: FindChildDevices walks a device's
 * sub-object GUIDs and keeps only those that GetDevice resolves to an IDeviceObject.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
    class DeviceUtil
    {

        internal static List<IDeviceObject> FindChildDevices(IDeviceObject device)
        {
            List<IDeviceObject> devices = new List<IDeviceObject>();

            foreach (Guid guid in device.MetaObject.SubObjectGuids)
            {
                // Children that are not devices come back null from GetDevice and are skipped, so
                // the list can be shorter than SubObjectGuids.
                IDeviceObject childDevice = DeviceUtil.GetDevice(device.MetaObject.ProjectHandle, guid);
                if (childDevice != null)
                    devices.Add(childDevice);
            }

            return devices;
        }

        public static IDeviceObject GetDevice(int projectHandle, Guid guid)
        {
            return GetDevice(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid));
        
        }

        public static IDeviceObject GetDevice(IMetaObjectStub mos)
        {
            // The stub's declared type is checked before the full object is read, and the loaded
            // object is checked again; a null read or either failed check returns null.
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);

                if (mo != null && typeof(IDeviceObject).IsAssignableFrom(mo.Object.GetType()))
                {
                    return mo.Object as IDeviceObject;
                }
            }
            return null;
        }
    }
}
