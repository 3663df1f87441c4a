/*
 * Keeps cyclic links and their mappings in step with the project's device tree by reacting to
 * object-manager and device-manager events. When a link is removed, it removes links sharing its
 * id and returns the id and multicast address to their pools, or it re-addresses the publisher
 * when only one subscriber goes. When modules under a coupler are added, excluded from build,
 * re-included or removed, it resets the mappings owned by the module and re-indexes the coupler's
 * IEC mappings. Deleting a device with links, or the slot-device plugging case, prompts the user
 * and can cancel. OnAllSystemInstancesAvailable wires every handler and creates the shared
 * ExcludedModules list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Customisation.OperationMonitor;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Addresses;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.Sections;

namespace FenveZa.OfflineCyclicData.SystemEventHandlers
{
    [TypeGuid("{F8580D77-2865-471C-8EF9-80DC779D5532}")]
    [SystemInterface("FenveZa.OfflineCyclicData.SystemEventHandlers.OnObjectDeletedMonitor")]
    internal class DeviceActionsMonitor : ISystemInstanceRequiresInitialization
    {
        #region Fields

        /// <summary>
        /// DeviceIdentification.Type value that marks a device as a module; only such devices take
        /// part in build-exclusion tracking and parent re-indexing.
        /// </summary>
        private const int ModuleDeviceType = 68;

        /// <summary>
        /// Guids of modules last seen with ExcludeFromBuildLocal set, shared by all handlers and
        /// GetCouplerSubDevices. It stays null until OnAllSystemInstancesAvailable runs and starts
        /// empty, so an exclusion is only recorded once its module is next modified.
        /// </summary>
        private static List<Guid> ExcludedModules;

        /// <summary>
        /// While this command id is in OperationManager.ExecutingCommands, ObjMgr_ObjectRemoving2
        /// skips its removal prompt.
        /// </summary>
        private readonly Guid DeleteCommand = new Guid("{c5aaecf0-f55a-4864-871e-4584d1ccc9af}");

        #endregion

        #region Properties

        private static IDeviceManager10 DevMgr { get; set; }

        /// <summary>
        /// This is re-queried on every access, so each enumeration sees the links that exist at
        /// that moment, including the effect of removals made earlier in the same handler.
        /// </summary>
        private static IEnumerable<ICyclicLink> ProjectLinks
        {
            get { return ProjectHelper.FindAllObjects<ICyclicLink>(); }
        }

        private static ICTDeviceInterpreter DeviceInterpreter
        {
            get { return DeviceHelper.DeviceInterpreter; }
        }

        private static IOperationManager OperationManager
        {
            get { return CoreHelper.GetSystemInstance<IOperationManager>(); }
        }

        private static IObjectManager22 ObjMgr
        {
            get { return APEnvironment.ObjectMgr; }
        }

        #endregion

        #region ISystemInstanceRequiresInitialization Implementation

        /// <summary>
        /// Subscribes four object-manager handlers unconditionally. Device plugging and update
        /// handling is silently skipped when no IDeviceManager10 instance is available.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            ObjMgr.ObjectRemoved += OnObjectMgrObjectRemoved;
            ObjMgr.ObjectAdded += ObjMgr_ObjectAdded;
            ObjMgr.ObjectModified += ObjMgr_ObjectModified;
            ObjMgr.ObjectRemoving2 += ObjMgr_ObjectRemoving2;

            //register device events
            DevMgr = CoreHelper.GetSystemInstance<IDeviceManager10>();
            if (DevMgr != null)
            {
                DevMgr.DevicePlugging += OnDevicePlugging;
                DevMgr.DeviceUpdated += OnDeviceUpdated;
            }

            // Replaces the list on each call, discarding any exclusions recorded so far.
            ExcludedModules = new List<Guid>();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Acts only when the update carries a device identification. For a device that is neither
        /// an FF Ethernet device nor a module with Ethernet, it removes the link device directly
        /// under it. For a CT device it also refreshes the navigator node of any link device still
        /// found below.
        /// </summary>
        private static void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            if(e.DeviceIdentification != null)
            {
                var metaObj = ObjMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                var device = metaObj.Object as IDeviceObject;

                if(!DeviceHelper.IsFFEthernetDevice(device) && !DeviceHelper.IsModuleWithEthernet(device))
                {
                    // The filter keeps only a link device whose immediate parent device is the
                    // updated device, not one nested under a child device.
                    var objectLink = ProjectHelper.FindAllObjectsBelow<ILinkDevice>(metaObj.ObjectGuid).FirstOrDefault(d => d.GetParentToRead<IDeviceObject>().MetaObject.ObjectGuid == metaObj.ObjectGuid);
                    if (objectLink != null)
                        ObjMgr.RemoveObjectWithoutParentCheck(e.ProjectHandle, objectLink.MetaObject.ObjectGuid);
                }
                if (device != null)
                {
                    if (DeviceInterpreter.DeviceIsCTDevice(device))
                    {
                        if (!DeviceHelper.IsFFEthernetDevice(device) && !DeviceHelper.IsModuleWithEthernet(device))
                        {
                            var objectLink = ProjectHelper.FindAllObjectsBelow<ILinkDevice>(metaObj.ObjectGuid).FirstOrDefault(d => d.GetParentToRead<IDeviceObject>().MetaObject.ObjectGuid == metaObj.ObjectGuid);
                            if (objectLink != null)
                                ObjMgr.RemoveObjectWithoutParentCheck(e.ProjectHandle, objectLink.MetaObject.ObjectGuid);
                        }

                        // Looked up after the removal above, so this finds whichever link device
                        // remains below the device.
                        var subscibeLink = ProjectHelper.FindObjectBelow<ILinkDevice>(device);
                        if (subscibeLink != null)
                        {
                            UserInterfaceHelper.UpdateNavigatorNodes(new[] { subscibeLink.MetaObject.ObjectGuid });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detects a toggle of a module's build exclusion by comparing its build properties with
        /// ExcludedModules. Newly excluded: the Guid is added, the module's non-block mappings are
        /// reset, and the coupler is re-indexed without it. Re-included: the Guid is removed and
        /// the coupler is re-indexed with it, but no mappings are reset. Without a toggle nothing
        /// else happens.
        /// </summary>
        private void ObjMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            var selectedObject = ObjMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)?.Object as IDeviceObject;

            if (selectedObject != null)
            {
                if (selectedObject.DeviceIdentification.Type == ModuleDeviceType)
                {
                    var buildProps = selectedObject.MetaObject.Properties.Where(p => p is IBuildProperty4);

                    if (buildProps != null)
                    {
                        bool changeDetected = false;
                        bool excluded = false;

                        // One flagged build property is enough to treat the module as excluded.
                        if (buildProps.Any(prop => prop is IBuildProperty4 bp && bp.ExcludeFromBuildLocal))
                        {
                            if (!ExcludedModules.Contains(selectedObject.MetaObject.ObjectGuid))
                            {
                                ExcludedModules.Add(selectedObject.MetaObject.ObjectGuid);
                                changeDetected = true;
                                excluded = true;
                            }
                        }
                        else
                        {
                            if (ExcludedModules.Contains(selectedObject.MetaObject.ObjectGuid))
                            {
                                ExcludedModules.Remove(selectedObject.MetaObject.ObjectGuid);
                                changeDetected = true;
                            }
                        }

                        // ExcludedModules is updated above even when the project has no links.
                        // Only the mapping work is skipped.
                        if ((ProjectLinks.Any() && changeDetected))
                        {
                            if (excluded)
                            {
                                foreach (var link in ProjectLinks)
                                {
                                    // Block mappings are left untouched. Only the other mapping
                                    // types owned by the module are reset.
                                    foreach (IMapping mapping in link.Mappings.Where(m => m.Type != MappingType.Block))
                                    {
                                        if (mapping.Owner == selectedObject.MetaObject.ObjectGuid)
                                        {
                                            mapping.Reset();
                                        }
                                    }
                                }
                            }

                            if (changeDetected)
                            {
                                var obj = ObjMgr.GetObjectToRead(e.ProjectHandle, selectedObject.MetaObject.ParentObjectGuid);

                                // Re-indexing happens only when the module's parent is a coupler.
                                if (obj.IsCoupler())
                                {
                                    var subDevices = GetCouplerSubDevices((IDeviceObject)obj.Object);

                                    // The list follows the coupler's SubObjectGuids order and
                                    // skips excluded modules, so the IEC mappings are renumbered
                                    // over the included sub-devices only.
                                    CyclicSysInstances.MappingHelper.ReIndexIecMappings(ProjectLinks, subDevices);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-indexes a coupler's IEC mappings when a device is added under it at a position inside
        /// the sub-device range. Example: a coupler that, with the new device, has 4 included
        /// sub-devices gives Count 4, so indexes 3 to 5 trigger a re-index, while index 2 or 6 does
        /// not.
        /// </summary>
        private void ObjMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            if (ProjectLinks.Any())
            {
                var metaObjStub = ObjMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(metaObjStub.ObjectType))
                {
                    if (e.Index > 2)
                    {
                        var obj = ObjMgr.GetObjectToRead(e.ProjectHandle, metaObjStub.ParentObjectGuid);

                        if (obj.IsCoupler())
                        {
                            var subDevices = GetCouplerSubDevices((IDeviceObject)obj.Object);

                            if (e.Index <= subDevices.Count + 1)
                            {
                                CyclicSysInstances.MappingHelper.ReIndexIecMappings(ProjectLinks, subDevices);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The prompt is shown only for the root object of a removal, not for each child removed
        /// with it, only outside the delete command, and only when a cyclic link exists below the
        /// device. Answering No cancels the whole removal with a silent cancellation.
        /// </summary>
        private void ObjMgr_ObjectRemoving2(object sender, ObjectRemovingEventArgs e)
        {
            var metaObjStub = ObjMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(metaObjStub.ObjectType))
            {
                if (e.RootObjectGuid == e.ObjectGuid)
                {
                    if (!(OperationManager.ExecutingCommands.Contains(DeleteCommand)))
                    {
                        var deviceLink = metaObjStub.FindObjectBelow<ICyclicLink>();
                        if (deviceLink != null)
                        {
                            var message = "This will remove all links to and from the device and any slot devices (where applicable). Do you wish to continue?";
                            if (SystemInstances.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes,
                                    "DeleteWithLinks") ==
                                PromptResult.No)
                            {
                                e.Cancel(new SilentOperationCancelledException(new Exception("User cancelled due to links present")));
                            }
                        }
                    }
                }
            }
        }

        private static void OnDevicePlugging(object sender, DeviceCancelEventArgs e)
        {
            // Handles only the event raised without a device identification, and only for slot
            // devices that have a cyclic link below them.
            if (e.DeviceIdentification == null)
            {
                var metaObjStub = ObjMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                if (typeof(ISlotDeviceObject).IsAssignableFrom(metaObjStub.ObjectType))
                {
                    var deviceLink = metaObjStub.FindObjectBelow<ICyclicLink>();
                    if (deviceLink != null)
                    {
                        var message = "This will remove all links to and from the device. Do you wish to continue?";
                        if (SystemInstances.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes,
                                "DeleteWithLinks") == PromptResult.No)
                        {
                            e.Cancel(new SilentOperationCancelledException(new Exception("User cancelled due to links present")));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats the removed object in order as a cyclic link, then as a module or coupler device,
        /// then as a section. Each of the first two branches returns so later ones don't run.
        /// </summary>
        private static void OnObjectMgrObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            var link = e.MetaObject.Object as ICyclicLink;
            if (link != null)
            {
                // Removing a publisher, or the last subscriber outside the publisher's device,
                // tears down the whole link group. RemoveAllLinks runs first, so the id and
                // address checks that follow see the project without that group and release only
                // what is no longer used.
                if (link.LinkDirection == LinkDirection.Publish||(link.LinkDirection == LinkDirection.Subscribe && IsLastSubscriber(link)))
                {
                    RemoveAllLinks(link);
                    UnAssignLinkId(link);
                    UnAssignMulticastAddress(link);
                    return;
                }
                if(link.LinkDirection == LinkDirection.Subscribe)
                {
                    // Other subscribers remain, so the publisher of the same link id is looked up
                    // to adjust its transport address.
                    var subLink = CyclicSysInstances.LinkManager.GetReadOnlyLinks().FirstOrDefault(l=>l.LinkId == link.LinkId && l.LinkDirection==LinkDirection.Publish);
                    if (subLink != null)
                    {
                        var prevType = CyclicSysInstances.MulticastAddressPool.GetMulticastAddressType(subLink.TransportAddress);
                        // For a multicast link, the publisher keeps its address unless that
                        // address came from the easy-mode range while the link isn't an easy-mode
                        // link. In that case the address is released and a fresh one is taken from
                        // the pool.
                        if (CyclicSysInstances.LinkManager.IsLinkMulticast(subLink.LinkId))
                        {
                            if(prevType == MulticastAddressType.EasyMode && !subLink.IsEasyModeLink)
                            {
                                //The pool could have run out of addresses, this makes sure there are new ones available
                                CyclicSysInstances.MulticastAddressPool.ReleaseAddress(subLink.TransportAddress, false);
                                var address = CyclicSysInstances.MulticastAddressPool.GetNextAddress(true);
                                UpdateLinkTransportAddress(subLink.MetaObject, address);
                            }
                            return;
                        }

                        // For a non-multicast link whose publisher still holds a pool address, the
                        // address is released (flagged when dynamic). The publisher then points at
                        // the first remaining subscriber's RtInterfaceAddress, or at broadcast if
                        // none is found.
                        if (prevType != MulticastAddressType.None)
                        {
                            CyclicSysInstances.MulticastAddressPool.ReleaseAddress(subLink.TransportAddress, prevType== MulticastAddressType.Dynamic);

                            var destination = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices(subLink.LinkId, LinkDirection.Subscribe).FirstOrDefault();
                            UpdateLinkTransportAddress(subLink.MetaObject, destination != null ? destination.RtInterfaceAddress : IPAddress.Broadcast);
                        }
                    }
                }
                return;
            }

            var device = e.MetaObject.Object as IDeviceObject;
            if (device != null)
            {
                // Modules and couplers both have the mappings they own reset, except block
                // mappings. Only a module also triggers re-indexing of its parent's sub-devices,
                // and a missing parent stops there.
                if (device.DeviceIdentification.Type == ModuleDeviceType||device.IsCoupler())
                {
                    if (ProjectLinks.Any())
                    {
                        foreach (var projectLink in ProjectLinks)
                        {
                            foreach (IMapping mapping in projectLink.Mappings.Where(m => m.Type != MappingType.Block))
                            {
                                if (mapping.Owner == device.MetaObject.ObjectGuid)
                                {
                                    mapping.Reset();
                                }
                            }
                        }

                        if (device.DeviceIdentification.Type == ModuleDeviceType)
                        {
                            var coupler = device.GetParentToRead<IDeviceObject>();
                            if (coupler == null)
                            {
                                return;
                            }
                            var subDevices = GetCouplerSubDevices(coupler);

                            CyclicSysInstances.MappingHelper.ReIndexIecMappings(ProjectLinks, subDevices);
                        }
                    }

                    return;
                }
                
            }

            // Section removal deletes every link whose SectionId matches. GetSectionLinks returns
            // a materialised list, and the existence check skips links already gone.
            if (e.MetaObject.Object is ISection)
            {
                foreach (var sectionLink in GetSectionLinks(e.MetaObject.ObjectGuid))
                {
                    if (ObjMgr.ExistsObject(e.MetaObject.ProjectHandle, sectionLink))
                    {
                        ObjMgr.RemoveObject(e.MetaObject.ProjectHandle, sectionLink);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every project link sharing the id, including the triggering one if it still
        /// exists, and reports whether anything was removed.
        /// </summary>
        private static bool RemoveAllLinks(ICyclicLink link)
        {
            var changeFound = false;

            foreach (var l in ProjectLinks)
            {
                if (l.LinkId == link.LinkId)
                {
                    if (ObjMgr.ExistsObject(l.MetaObject.ProjectHandle, l.MetaObject.ObjectGuid))
                    {
                        ObjMgr.RemoveObject(l.MetaObject.ProjectHandle, l.MetaObject.ObjectGuid);
                        changeFound = true;
                    }
                }
            }

            return changeFound;
        }

        /// <summary>
        /// Collects the Guids of device children of the coupler in SubObjectGuids order, leaving
        /// out modules recorded in ExcludedModules.
        /// </summary>
        private static List<Guid> GetCouplerSubDevices(IDeviceObject coupler)
        {
            var subDevices = new List<Guid>();

            foreach (var subObjGuid in coupler.MetaObject.SubObjectGuids)
            {
                var stub = SystemInstances.ObjectMgr.GetMetaObjectStub(coupler.MetaObject.ProjectHandle, subObjGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    if (!ExcludedModules.Contains(subObjGuid))
                    {
                        subDevices.Add(subObjGuid);
                    }
                }
            }

            return subDevices;
        }

        /// <summary>
        /// Returns true when no publisher exists or when every subscriber with the same id sits
        /// under the publisher's own parent. Example: a publisher under device A with subscribers
        /// under A and B returns false because of B.
        /// </summary>
        private static bool IsLastSubscriber(ICyclicLink subscribinglink)
        {
            var publisher = GetPublisher(subscribinglink.LinkId);

            if (publisher != null)
            {
                foreach (var l in ProjectLinks)
                {
                    if (l.LinkId == subscribinglink.LinkId &&
                        l.LinkDirection == LinkDirection.Subscribe &&
                        l.MetaObject.ParentObjectGuid != publisher.MetaObject.ParentObjectGuid)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first publish link with the id, or null.
        /// </summary>
        private static ICyclicLink GetPublisher(int linkId)
        {
            foreach (var link in ProjectLinks)
            {
                if (link.LinkDirection == LinkDirection.Publish && link.LinkId == linkId)
                {
                    return link;
                }
            }

            return null;
        }

        private static IEnumerable<Guid> GetSectionLinks(Guid sectionGuid)
        {
            return ProjectLinks.Where(link => link.SectionId == sectionGuid)
                .Select(link => link.MetaObject.ObjectGuid)
                .ToList();
        }

        /// <summary>
        /// The id goes back to the pool only when no remaining project link still uses it.
        /// </summary>
        private static void UnAssignLinkId(ICyclicLink link)
        {
            if (ProjectLinks.Any(l => l.LinkId == link.LinkId))
            {
                return;
            }

            CyclicSysInstances.LinkIdPool.ReleaseId(link.LinkId);
        }

        /// <summary>
        /// A non-null address the pool doesn't classify as multicast is never released. A null
        /// address skips the lookup and goes to the in-use check with type None. Otherwise the
        /// address is released only if no remaining link uses it.
        /// </summary>
        private static void UnAssignMulticastAddress(ICyclicLink link)
        {
            var address = link.TransportAddress;
            var addressType = MulticastAddressType.None;
            if (address != null)
            {
                addressType = CyclicSysInstances.MulticastAddressPool.GetMulticastAddressType(address);
                if (addressType == MulticastAddressType.None)
                {
                    return;
                }
            }

            foreach (var l in ProjectLinks)
            {
                // The static Equals compares by value and tolerates null on either side.
                if (Equals(l.TransportAddress, link.TransportAddress))
                {
                    return;
                }
            }

            CyclicSysInstances.MulticastAddressPool.ReleaseAddress(link.TransportAddress, addressType == MulticastAddressType.Dynamic);
        }

        /// <summary>
        /// Does nothing for a null address or a link already open for modification. Otherwise it
        /// fetches the link for modification, sets the address, and in finally passes the object
        /// back to SetObject so the edit is closed even if the assignment throws.
        /// </summary>
        private static void UpdateLinkTransportAddress(IMetaObject linkMetaObj, IPAddress address)
        {
            if (address == null || linkMetaObj.IsToModify)
            {
                return;
            }

            var editLink = ObjMgr.GetObjectToModify(linkMetaObj);

            try
            {
                if (editLink.Object is ICyclicLink actionLink)
                {
                    actionLink.TransportAddress = address;
                }
            }
            finally
            {
                if (editLink != null)
                {
                    ObjMgr.SetObject(editLink, editLink.IsToModify, null);
                }
            }
        }

        #endregion
    }
}
