// Stand-in for the host platform: the device manager: what it knows of the devices of a project
// comes from the devices (their connectors) and from the object manager (the project tree).
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{A9084BF6-9108-459D-89F1-3F0A02968831}")]
    [SystemInterface("_3S.ElreVia.DeviceObject.IDeviceManager")]
    public class DeviceManager : IDeviceManager10
    {
        public IDeviceManagerInfo CreateInfo(IObject obj) => new DeviceManagerInfo(obj);

        public bool IsPLCOpenXMLImport => PLCopenXMLImportService.InImport;

        public IDeviceManagerInfo CreateInfo(int nProjectHandle, Guid objectGuid) => CreateInfo(SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object);

        /// <summary>The devices in the slots of a parent connector; none for a child connector.</summary>
        public IList<IDeviceManagerInfo> GetChildDevices(IConnector connector)
        {
            if (connector.ConnectorRole != ConnectorRole.Parent)
                return new List<IDeviceManagerInfo>();
            int nProjectHandle = connector.GetDeviceObject().MetaObject.ProjectHandle;
            return connector.Adapters.SelectMany(a => a.Modules).Where(g => g != Guid.Empty).Select(g => CreateInfo(nProjectHandle, g)).ToList();
        }

        public IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> predicate) => new DeviceManagerBuffer(this, predicate);

        /// <summary>Raised by PlugDevice; the updates are those of the host's Update Device (ReplaceDeviceCommand).</summary>
        public event EventHandler<DeviceCancelEventArgs> DevicePlugging;

        public event DeviceEventHandler DevicePlugged;

        public event EventHandler<DeviceCancelEventArgs> DeviceUpdating;

        public event EventHandler<DeviceEventArgs> DeviceUpdated;

        /// <summary>Raised before a device of a project takes a new communication address (CommunicationSettings.Address).</summary>
        public event EventHandler<DeviceAddressChangingEventArgs> DeviceAddressChanging;

        internal void RaiseDeviceAddressChanging(int nProjectHandle, Guid objectGuid, IDeviceAddress address) =>
            DeviceAddressChanging?.Invoke(this, new DeviceAddressChangingEventArgs(nProjectHandle, objectGuid, address));

        /// <summary>Plugs the device below the new parent (as a drag in the device tree does): DevicePlugging
        /// (a handler may cancel: its reason is thrown), the device moves there, DevicePlugged.</summary>
        public void PlugDevice(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nIndex)
        {
            var plugging = new DeviceCancelEventArgs(nProjectHandle, objectGuid);
            DevicePlugging?.Invoke(this, plugging);
            if (plugging.CancelReason != null)
                throw plugging.CancelReason;
            SystemInstances.ObjectMgr.MoveObject(nProjectHandle, objectGuid, newParentObjectGuid, nIndex);
            DevicePlugged?.Invoke(this, new DeviceEventArgs(nProjectHandle, objectGuid));
        }

        /// <summary>Plugs a module of the identification into the slot (PlugDeviceCommand): DevicePlugging (a handler
        /// may cancel: its reason is thrown), the slot takes the identification, the connectors of its description
        /// and the name, and what a new device of it gets below it (DeviceObjectFactory), DevicePlugged.</summary>
        public void PlugIntoSlot(int nProjectHandle, Guid slotGuid, Core.Device.IDeviceIdentification identification, string stName)
        {
            var plugging = new DeviceCancelEventArgs(nProjectHandle, slotGuid) { DeviceIdentification = identification };
            DevicePlugging?.Invoke(this, plugging);
            if (plugging.CancelReason != null)
                throw plugging.CancelReason;
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, slotGuid);
            try
            {
                ((SlotDeviceObject)meta.Object).SetIdentification(identification);
                ((SlotDeviceObject)meta.Object).UpdateConnectors();
                meta.RemoveProperty(TypeGuidAttribute.FromObject(new DeviceProperty(identification)).Guid);
                meta.AddProperty(new DeviceProperty(identification));
            }
            finally
            {
                SystemInstances.ObjectMgr.SetObject(meta, true, null);
            }
            SystemInstances.ObjectMgr.RenameObject(nProjectHandle, slotGuid, stName);
            new DeviceObjectFactory().ObjectCreated(nProjectHandle, slotGuid);
            DevicePlugged?.Invoke(this, new DeviceEventArgs(nProjectHandle, slotGuid) { DeviceIdentification = identification });
        }

        /// <summary>Unplugs the module from its slot (Edit / Delete of a plugged module): DevicePlugging without an
        /// identification (a handler may cancel: its reason is thrown), what the module brought below it is removed, the
        /// slot is empty again under its name of before (Empty_n, n its place among the slots), DevicePlugged.</summary>
        public void Unplug(int nProjectHandle, Guid slotGuid)
        {
            var plugging = new DeviceCancelEventArgs(nProjectHandle, slotGuid);
            DevicePlugging?.Invoke(this, plugging);
            if (plugging.CancelReason != null)
                throw plugging.CancelReason;
            IObjectManager objects = SystemInstances.ObjectMgr;
            foreach (Guid child in objects.GetMetaObjectStub(nProjectHandle, slotGuid).SubObjectGuids)
                objects.RemoveObject(nProjectHandle, child);
            var empty = new DeviceIdentification(0, string.Empty, string.Empty);
            IMetaObject meta = objects.GetObjectToModify(nProjectHandle, slotGuid);
            try
            {
                ((SlotDeviceObject)meta.Object).SetIdentification(empty);
                ((SlotDeviceObject)meta.Object).RemoveConnectors();
                meta.RemoveProperty(TypeGuidAttribute.FromObject(new DeviceProperty(empty)).Guid);
                meta.AddProperty(new DeviceProperty(empty));
            }
            finally
            {
                objects.SetObject(meta, true, null);
            }
            var slots = objects.GetMetaObjectStub(nProjectHandle, meta.ParentObjectGuid).SubObjectGuids
                .Where(g => typeof(SlotDeviceObject).IsAssignableFrom(objects.GetMetaObjectStub(nProjectHandle, g).ObjectType)).ToList();
            objects.RenameObject(nProjectHandle, slotGuid, "Empty_" + (slots.IndexOf(slotGuid) + 1));
            DevicePlugged?.Invoke(this, new DeviceEventArgs(nProjectHandle, slotGuid));
        }

        /// <summary>Updates the device to the identification: DeviceUpdating (a handler may cancel:
        /// its reason is thrown), the device takes the identification (and the connectors of its description,
        /// merged by the update factories: DeviceObject.UpdateConnectors), DeviceUpdated.</summary>
        public void UpdateDevice(int nProjectHandle, Guid objectGuid, Core.Device.IDeviceIdentification identification)
        {
            var updating = new DeviceCancelEventArgs(nProjectHandle, objectGuid) { DeviceIdentification = identification };
            DeviceUpdating?.Invoke(this, updating);
            if (updating.CancelReason != null)
                throw updating.CancelReason;
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
            try
            {
                ((DeviceObject)meta.Object).SetIdentification(identification);
                ((DeviceObject)meta.Object).UpdateConnectors();
            }
            finally
            {
                SystemInstances.ObjectMgr.SetObject(meta, true, null);
            }
            DeviceUpdated?.Invoke(this, new DeviceEventArgs(nProjectHandle, objectGuid) { DeviceIdentification = identification });
        }

        /// <summary>Asks the open projects each time it is read, so it is always up to date.</summary>
        private sealed class DeviceManagerBuffer : IDeviceManagerBuffer
        {
            private readonly DeviceManager _manager;
            private readonly Predicate<IDeviceManagerInfo> _predicate;

            public DeviceManagerBuffer(DeviceManager manager, Predicate<IDeviceManagerInfo> predicate)
            {
                _manager = manager;
                _predicate = predicate;
            }

            public Guid[] DeviceGuids => SystemInstances.Engine.Projects.Projects
                .SelectMany(p => SystemInstances.ObjectMgr.GetAllObjects(p.Handle).Select(g => SystemInstances.ObjectMgr.GetObjectToRead(p.Handle, g).Object))
                .OfType<IDeviceObject>().Select(d => _manager.CreateInfo(d)).Where(i => _predicate(i)).Select(i => i.ObjectGuid).ToArray();
        }
    }
}
