/*
 * Keeps a link device wrapper and a collection of wrappers for its cyclic link children in step
 * with the project. The constructor collects the existing children. The added and removing
 * handlers then add or drop wrappers for cyclic links whose parent is this device. Save, Reload
 * and Dispose act on the device first, then on each link. An ethernet flag follows object-modified
 * notifications, and EthernetStateModified fires only when it turns from disabled to enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.MachineControlStudio.Common;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using EventArgs = System.EventArgs;

namespace FenveZa.OfflineCyclicData.Objects
{
    /// <summary>
    /// Convenience class to wrap up a virtual LinkDevice object with all its
    /// child objects, allowing client classes to defer the complexity of managing
    /// and working with these objects that are being created and destroyed at design time.
    /// </summary>
    public class LinkDeviceWrapper : FrameworkObjectWrapper<ILinkDevice>
    {
        /// <summary>
        /// Observable so that bound views see links appear and disappear as the project changes.
        /// </summary>
        public ObservableCollection<FrameworkObjectWrapper<ICyclicLink>> Links { get; private set; }

        /// <summary>
        /// Last known state, seeded from the device and used only to detect the disabled-to-enabled
        /// transition.
        /// </summary>
        private bool _ethernetEnabled;

        public int SlotNumber { get; private set; }

        public LinkDeviceWrapper(int handle, Guid objectguid, int slotnumber) : base(handle, objectguid)
        {
            SlotNumber = slotnumber;
            Links = new ObservableCollection<FrameworkObjectWrapper<ICyclicLink>>();

            // find all the child fieldbus links
            foreach (Guid objectGuid in MetaObject.SubObjectGuids)
            {
                // Children that are not cyclic links are skipped and never wrapped.
                IMetaObjectStub linkMos = SystemInstances.ObjectMgr.GetMetaObjectStub(Handle, objectGuid);

                if (typeof(ICyclicLink).IsAssignableFrom(linkMos.ObjectType))
                {
                    Links.Add(new FrameworkObjectWrapper<ICyclicLink>(Handle, objectGuid));
                }
            }

            _ethernetEnabled = ReadObject.EthernetEnabled;
        }

        public override void Save(bool commit)
        {
            // The same commit flag passes to the device and then to every link.
            base.Save(commit);
            
            foreach (var wrapper in Links)
            {
                wrapper.Save(commit);
            }
        }

        public override void Reload()
        {
            base.Reload();
            
            foreach (var wrapper in Links)
            {
                wrapper.Reload();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (var wrapper in Links)
            {
                wrapper.Dispose();
            }
        }

        protected override void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            base.OnObjectRemoving(sender, e);
            IMetaObjectStub stubthis = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Events arrive for any object in the project, so only cyclic links whose parent is
            // this device are dropped here.
            if(stubthis != null && typeof(ICyclicLink).IsAssignableFrom(stubthis.ObjectType) && stubthis.ParentObjectGuid == ObjectGuid)
            {
                RemoveLink(e.ProjectHandle, e.ObjectGuid);
            }
        }

        protected override void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            base.OnObjectAdded(sender, e);
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Only cyclic links added under this device are wrapped as links here, as in the
            // constructor and the remove handler.
            if(typeof(ICyclicLink).IsAssignableFrom(stub.ObjectType) && stub.ParentObjectGuid == ObjectGuid)
            {
                InternalAddLink(stub.ProjectHandle, stub.ObjectGuid);
            }
        }

        protected override void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            base.OnObjectModified(sender, e);
            // The modified object can be anywhere in the project, not only under this device.
            IMetaObject objectMeta = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(e.ProjectHandle, e.ObjectGuid);

            // If the object being modified is an ethernet device
            if (objectMeta?.Object is IDeviceObject device && device.DeviceIdentification.Type == 110 && device.DeviceIdentification.Id.StartsWith("1060"))
            {
                // Disabling clears the flag silently, and only re-enabling raises the event. For
                // example, with the flag true, disabling sets it false with no event; enabling
                // afterwards sets it true and fires EthernetStateModified.
                if (device.Disable)
                {
                    if (_ethernetEnabled)
                    {
                        _ethernetEnabled = false;
                    }
                }
                else
                {
                    if (!_ethernetEnabled)
                    {
                        _ethernetEnabled = true;
                        EthernetEnabled();
                    }
                }
            }
        }

        public event EventHandler EthernetStateModified;

        /// <summary>
        /// Public, so callers can also raise EthernetStateModified without a state change.
        /// </summary>
        public void EthernetEnabled()
        {
            EthernetStateModified?.Invoke(this, EventArgs.Empty);
        }

        private void RemoveLink(int handle, Guid guid)
        {
            // Both GUID and handle must match; an unknown link leaves the collection unchanged.
            var link = Links.FirstOrDefault(l => l.ObjectGuid == guid && l.Handle == handle);

            if (link != null)
            {
                // IsRemoving is set before removal, so handlers of the collection change already
                // see it.
                link.ReadObject.IsRemoving = true;
                Links.Remove(link);
            }
        }

        private void InternalAddLink(int handle, Guid guid)
        {
            Links.Add(new FrameworkObjectWrapper<ICyclicLink>(handle, guid));
        }
    }
}
