/*
 * Finds link devices in the primary project by walking the object tree around an application, and
 * also works in the reverse direction, from a link to its application. GetDevicesFromApplication
 * climbs to the device holding the application, inspects that device's child devices (or only the
 * device itself when it is a coupler) and collects the link devices one level below each of them.
 * GetManagedDevicesFromApplication narrows that list. GetApplicationGuidFromLink climbs device by
 * device to a device of a matching type, then searches downward through ObjectSearcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenveZa.OfflineCyclicData.Devices;

using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.OfflineCyclicData.Utils
{
    using FenveZa.MachineControlStudio.Common.Helpers;

    internal class DeviceHelper
    {
        internal static IEnumerable<ILinkDevice> GetManagedDevicesFromApplication(Guid applicationGuid)
        {
            // Keeps only the devices whose capabilities do not support block parameter mappings.
            return GetDevicesFromApplication(applicationGuid).Where(d => !d.DeviceCapabilities.SupportBlockParameterMappings);
        }

        internal static IEnumerable<ILinkDevice> GetDevicesFromApplication(Guid applicationGuid)
        {
            List<ILinkDevice> devices = new List<ILinkDevice>();

            // The primary project's handle is used for every lookup below, so the application guid
            // must belong to that project.
            int projectHandle = Engine.Projects.PrimaryProject.Handle;

            IMetaObjectStub metaObject = ObjectMgr.GetMetaObjectStub(projectHandle, applicationGuid);
            IDeviceObject deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(metaObject);

            // A coupler is used as its own child list, so its direct children are searched for
            // link devices instead of its grandchildren.
            Guid[] subObjects = DeviceTypeHelper.IsCoupler(deviceObject.MetaObject) ? new[] {deviceObject.MetaObject.ObjectGuid} : deviceObject.MetaObject.SubObjectGuids;

            foreach(Guid deviceGuid in subObjects)
            {
                metaObject = ObjectMgr.GetMetaObjectStub(projectHandle, deviceGuid);

                if (typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    // Reassigning subObjects does not disturb the outer foreach, which keeps
                    // enumerating the array it started with; from here on the variable holds this
                    // child's own sub-objects.
                    subObjects = metaObject.SubObjectGuids;
                    // A child without sub-objects has nothing to collect and is skipped.
                    if (!subObjects.Any())
                    {
                        continue;
                    }

                    // Devices for which DeviceTypeHelper.IsSIEthernet holds contribute no link
                    // devices.
                    if (!DeviceTypeHelper.IsSIEthernet(ObjectMgr.GetObjectToRead(projectHandle, deviceGuid)))
                    {
                        foreach (Guid subObject in subObjects)
                        {
                            metaObject = ObjectMgr.GetMetaObjectStub(projectHandle, subObject) as IMetaObjectStub;
                            if (typeof(ILinkDevice).IsAssignableFrom(metaObject.ObjectType))
                            {
                                ILinkDevice linkDevice = (ILinkDevice)ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid).Object;

                                // Only objects that load as non-null are added, so the returned
                                // list may be empty but is never null.
                                if (linkDevice != null)
                                {
                                    devices.Add(linkDevice);
                                }  
                            }
                        }
                    }
                }
            }

            return devices;
        }

        internal static ILinkDevice GetLinkDeviceFromApplication(Guid applicationGuid)
        {
            IDeviceObject deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(applicationGuid);
            return deviceObject == null ? null : ProjectHelper.FindObjectBelow<ILinkDevice>(deviceObject);
        }

        internal static Guid GetApplicationGuidFromLink(int projectHandle, Guid linkGuid)
        {
            IObject currentObject = ObjectMgr.GetObjectToRead(projectHandle, linkGuid).Object;

            IDeviceObject deviceObject;

            do
            {
                // ObjectSearcher.FindObjectAbove starts at the parent, so each pass moves strictly
                // upward. Reaching the root without meeting a device of type 4096 yields
                // Guid.Empty.
                deviceObject = ObjectSearcher.FindObjectAbove<IDeviceObject>(currentObject);

                if (deviceObject == null)
                {
                    return Guid.Empty;
                }
                currentObject = deviceObject;

            } while (deviceObject.DeviceIdentification.Type != 4096);

            // Depth-first search below the matching device, returning the first application found
            // or Guid.Empty.
            return ObjectSearcher.FindObjectBelow<IApplicationObject>(projectHandle, deviceObject.MetaObject.ObjectGuid);
        }
    }
}
