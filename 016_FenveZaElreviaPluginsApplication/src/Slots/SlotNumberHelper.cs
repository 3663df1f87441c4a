/*
 * Gives a device a slot number from its place among its parent's slot children, ordered by their
 * Index and counted from 1. A device without a parent gets 0 when its identification type matches
 * the PLC constant and -1 otherwise. Anything that is not a device, or has no metadata, gets -1. A
 * device whose identification Id matches one fixed value may join the ordering without being a
 * slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PlcLogicObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots
{
    [TypeGuid("{761FBA4C-9CF2-40AD-8EDA-611D645CB833}")]
    public class SlotNumberHelper : FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots.ISlotNumberHelper
    {
        public int GetSlotNumber(IMetaObject meta)
        {
            if (meta.Object is IDeviceObject device)
                return GetSlotNumber(device);

            return -1;
        }

        public int GetSlotNumber(IDeviceObject device)
        {
            if (device == null)
                return -1;

            var meta = device.MetaObject;
            if (meta == null)
                return -1;

            if (meta.ParentObjectGuid == Guid.Empty)
            {
                if (device.DeviceIdentification.Type == 0x1000) // PLC
                    return 0;
                else
                    return -1;
            }

            var parent = ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid);
            return GetSlotNumber(parent, meta);
        }

        /// <summary>
        /// Walks the ordered slot children, adding one for each, and returns the count on reaching
        /// the device, so numbering starts at 1. For example, slots with Index 5, 0 and 2 are
        /// visited as 0, 2, 5, and the one with Index 2 returns 2. If the device is not in the
        /// list, the total slot count is returned.
        /// </summary>
        private static int GetSlotNumber(IMetaObject parent, IMetaObject slotmeta)
        {
            var number = 0;
            //the fast finger free down is a special slot dev which doesn't have an index
            var ffSlotDevice = ((slotmeta.Object as IDeviceObject)?.DeviceIdentification.Id == "1060 0314")
                ? slotmeta.ObjectGuid
                : Guid.Empty;
            foreach (var subGuid in GetOrderedSlotSubObjects(parent, ffSlotDevice))
            {
                IMetaObjectStub sub = ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, subGuid.ObjectGuid);
                if (typeof(ISlotDeviceObject).IsAssignableFrom(sub.ObjectType) || subGuid.ObjectGuid == ffSlotDevice)
                {
                    number++;
                    if (subGuid.ObjectGuid == slotmeta.ObjectGuid)
                        return number;
                }
            }

            return number;
        }

        private static IEnumerable<IMetaObjectStub> GetOrderedSlotSubObjects(IMetaObject meta, Guid ffSlotDevice)
        {
            var subList = new List<IMetaObjectStub>();
            foreach (var g in meta.SubObjectGuids)
            {
                IMetaObjectStub sub = ObjectMgr.GetMetaObjectStub(meta.ProjectHandle, g);
                // Because && binds tighter than ||, the special device is kept whatever its Index
                // is; with Index -1 it sorts ahead of every indexed slot.
                if (sub.Index > -1 && typeof (ISlotDeviceObject).IsAssignableFrom(sub.ObjectType) || g == ffSlotDevice)
                    subList.Add(sub);
            }

            return subList.OrderBy(s => s.Index);
        }
    }
}
