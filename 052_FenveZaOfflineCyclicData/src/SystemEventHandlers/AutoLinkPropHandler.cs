/*
 * Keeps cyclic-link devices consistent with the rest of the project by reacting to device manager
 * and object manager events. When a device address changes, it fills in the link device's runtime
 * interface address. When cyclic links are added or modified, it enables the parent link device,
 * turns on VLAN for synchronous links, creates missing event tasks and aligns position task
 * intervals with link sample periods. Subscriptions are made once, in
 * OnAllSystemInstancesAvailable, and all later work is driven by those events. Most edits to
 * existing objects follow one pattern: GetObjectToModify, change, then SetObject inside a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.VarDeclObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Utils;
// using DevComCs; // a namespace that nothing here uses (no library declares it)

namespace FenveZa.OfflineCyclicData.SystemEventHandlers
{
    /// <summary>
    /// Handler for automatically linking a ICIP device to the host IP address and synchronising the interval
    /// of position based tasks with the sample period of defined position links.
    /// </summary>

    [TypeGuidAttribute("{0CFC7CE7-C680-481C-B86B-2BF4C1BAE93B}")]
    [SystemInterface("FenveZa.OfflineCyclicData.SystemEventHandlers.AutoLinkPropHandler")]
    class AutoLinkPropHandler : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Set once during initialisation; it stays null if the device manager instance is
        /// unavailable, and address-change handling is then never subscribed.
        /// </summary>
        private static IDeviceManager9 DevMgr { get; set; }

        /// <summary>
        /// Resolved on every access rather than cached, so it always reflects the current
        /// environment object manager.
        /// </summary>
        private static IObjectManager22 ObjMgr => APEnvironment.ObjectMgr;

        /// <summary>
        /// Adding events handled on system initialisation
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // The device manager is optional, hence the null check, while the object manager
            // subscriptions below are made unconditionally.
            DevMgr = CoreHelper.GetSystemInstance<IDeviceManager9>();
            if (DevMgr != null)
            {
                DevMgr.DeviceAddressChanging += OnDeviceAddressChanging;
            }

            // Adding fires before the object exists and can veto it; Added and Modified fire
            // afterwards and only adjust related objects.
            ObjMgr.ObjectAdding += OnObjectMgrObjectAdding;
            ObjMgr.ObjectAdded += OnObjectMgrObjectAdded;
            ObjMgr.ObjectModified += OnObjMgrObjectModified;
        }

        /// <summary>
        /// Fills in the link device's runtime interface address from the new device address, and
        /// only does so when that address is still the wildcard IPAddress.Any. For devices
        /// supporting CANopen index mappings, the address is also kept equal to the comms address.
        /// </summary>
        private void OnDeviceAddressChanging(object sender, DeviceAddressChangingEventArgs e)
        {
            // Only CT device addresses carry the interface information used below; any other
            // address type is ignored.
            if (!(e.DeviceAddress is ICTDeviceAddress ctDeviceAdd))
            {
                return;
            }
            // The link device is searched below the object whose address changes, so a device
            // without one is skipped.
            ILinkDevice selectedDevice = ProjectHelper.FindObjectBelow<ILinkDevice>(e.ObjectGuid);
            if (selectedDevice == null)
            {
                return;
            }

            // IPAddress.Any is treated as "not yet assigned"; an address the user has already set
            // is left alone here.
            if (Equals(selectedDevice.RtInterfaceAddress, IPAddress.Any))
            {
                IDeviceObject node = ProjectHelper.FindObjectAbove<IDeviceObject>(selectedDevice);
                // A parent guid of Guid.Empty means the device node sits at the top of the project
                // tree.
                bool nodeIsNewGateway = ProjectHelper.FindObjectAbove<IDeviceObject>(selectedDevice).MetaObject.ParentObjectGuid == Guid.Empty;
                IPAddress hostAddress = null;

                // A top-level node takes the interface address even if it is null or Any; other
                // nodes only take a concrete address.
                if (nodeIsNewGateway || (ctDeviceAdd.InterfaceAddress != null && !Equals(ctDeviceAdd.InterfaceAddress, IPAddress.Any)))
                {
                    hostAddress = ctDeviceAdd.InterfaceAddress;
                }
                //ICIP Root node includes the host address with the host name so timesaver giving preferenceto that
                if (hostAddress == null && DeviceTypeHelper.IsFFMCi(node))
                {
                    // Fallback for FFMCi nodes: the address label's text is parsed for an IP when
                    // no interface address was taken.
                    string addressString = ctDeviceAdd.ToString();
                    if (addressString.Contains(")")) //Strip off the ip address from the label
                    {
                        int firstBracket = addressString.IndexOf(')');
                        addressString = addressString.Remove(firstBracket, addressString.Length - firstBracket).Trim(new char[] { '(' });
                    }
                    // If the label does not parse as an IP address, hostAddress stays null and
                    // nothing is written.
                    if (IPAddress.TryParse(addressString, out var hostIp))
                    {
                        hostAddress = hostIp;
                    }
                }

                if (hostAddress != null)
                {
                    IMetaObject metaObject = null;
                    try
                    {
                        // The object must be checked out for modification before its properties
                        // can be changed.
                        metaObject = ObjMgr.GetObjectToModify(selectedDevice.MetaObject);
                        if (metaObject.Object is ILinkDevice linkDevice)
                        {
                            linkDevice.RtInterfaceAddress = hostAddress;
                        }
                    }
                    finally
                    {
                        // The object is stored back even if setting the property threw, as long as
                        // it is still held for modification, so the checkout is never left open.
                        if (metaObject != null)
                        {
                            if (metaObject.IsToModify)
                            {
                                ObjMgr.SetObject(metaObject, true, nameof(AutoLinkPropHandler));
                            }
                        }
                    }
                }
            }

            // Looked up again so the comparison below sees the address written by the block above.
            selectedDevice = ProjectHelper.FindObjectBelow<ILinkDevice>(e.ObjectGuid);

            // For devices with CANopen index mappings, the runtime address always follows the
            // comms address, overriding any earlier value.
            if (selectedDevice.DeviceCapabilities.SupportCanOpenIndexMappings)
            {
                FenveZa.CommsServer.CommsAddress commsAddress = ctDeviceAdd.CreateCommsAddress();
                // The object is only written when the address actually differs, avoiding a
                // needless modification.
                if (!Equals(selectedDevice.RtInterfaceAddress, commsAddress.IpAddress))
                {
                    IMetaObject metaObject = null;
                    try
                    {
                        metaObject = ObjMgr.GetObjectToModify(selectedDevice.MetaObject);
                        if (metaObject.Object is ILinkDevice linkDevice)
                        {
                            linkDevice.RtInterfaceAddress = commsAddress.IpAddress;
                        }
                    }
                    finally
                    {
                        if (metaObject != null)
                        {
                            if (metaObject.IsToModify)
                            {
                                ObjMgr.SetObject(metaObject, true, nameof(AutoLinkPropHandler));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a newly added cyclic link by enabling its parent link device. For synchronous
        /// links, it also re-syncs position task intervals and enables VLAN on the parent.
        /// </summary>
        private void OnObjectMgrObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub metaObjectStub = ObjMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            // The stub's type is checked first, so that full objects are only loaded for cyclic
            // links.
            if (metaObjectStub != null && typeof(ICyclicLink).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                IMetaObject metaObject = ObjMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
                if (metaObject.Object is ICyclicLink link)
                {
                    // The parent guid of the link's meta object is passed on; SetParentEnabled
                    // itself checks that it really is a link device.
                    SetParentEnabled(metaObject.ProjectHandle, metaObject.ParentObjectGuid);

                    if (link.LinkType == LinkType.Synchronous)
                    {
                        // Position tasks are recalculated across all link devices, not just this
                        // link's parent, because a new publisher can change the period of
                        // subscribers elsewhere.
                        SetMciPositionTasks();
                        SetParentVLanEnable(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                    }
                }
            }
        }

        /// <summary>
        /// Cancels the event when a pasted object is a cyclic link, so pasted links never reach the
        /// project. The silent exception type is used for the cancellation.
        /// </summary>
        private void OnObjectMgrObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            //This method cancels the addition of links by copy and paste. This is to handle the fact that additions can not be undone at the moment.
            //User links can only be populated or deleted from the user link set.
            if (e is ObjectAddingEventArgs2 objectAddingEventArgs2 && objectAddingEventArgs2.PastedObject != null && objectAddingEventArgs2.PastedObject.Object is ICyclicLink)
            {
                e.Cancel(new SilentOperationCancelledException(new System.Exception("Cyclic Links can not be copied and pasted.")));
            }
        }

        /// <summary>
        /// On changes to a cyclic link, it creates any event tasks the link's handlers reference,
        /// and re-syncs position tasks when the link is a synchronous publisher.
        /// </summary>
        private void OnObjMgrObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            int projectHandle = e.ProjectHandle;
            Guid objectGuid = e.ObjectGuid;
            IMetaObjectStub metaObjectStub = ObjMgr.GetMetaObjectStub(projectHandle, objectGuid);
            if (metaObjectStub == null || !typeof(ICyclicLink).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                return;
            }
            ICyclicLink cyclicLink = ObjMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object as ICyclicLink;
            ILinkDevice parentToRead = cyclicLink.GetParentToRead<ILinkDevice>();
            // A parent device whose download mode is anything other than None is skipped entirely,
            // so no tasks are created for it.
            if (parentToRead != null && parentToRead.DeviceCapabilities.DownloadMode != DownloadMode.None)
            {
                return;
            }
            if (cyclicLink != null)
            {
                // EventType 0 means no event handler; other values are 1-based, so EventType 2
                // maps to task id 1 and the name "Event1".
                if (cyclicLink.TimeoutHandler.EventType > 0)
                {
                    CreateEventTask(cyclicLink, cyclicLink.TimeoutHandler.EventType - 1);
                }
                if (cyclicLink.LateDataHandler.EventType > 0)
                {
                    CreateEventTask(cyclicLink, cyclicLink.LateDataHandler.EventType - 1);
                }

                // Only synchronous publishers define a sample period, so only changes to them
                // trigger a recalculation.
                if (cyclicLink.LinkType == LinkType.Synchronous && cyclicLink.LinkDirection == LinkDirection.Publish)
                {
                    SetMciPositionTasks();
                }
            }
        }

        /// <summary>
        /// Sets Enabled on the object at the given guid, only if it is a link device that is
        /// currently disabled. Otherwise the project is left unmodified.
        /// </summary>
        private void SetParentEnabled(int handle, Guid objectGuid)
        {
            IMetaObjectStub metaObjectStub = ObjMgr.GetMetaObjectStub(handle, objectGuid);
            if (metaObjectStub == null || !typeof(ILinkDevice).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                return;
            }

            IMetaObject metaObject = ObjMgr.GetObjectToRead(handle, objectGuid);

            if (metaObject.Object is ILinkDevice device && !device.Enabled)
            {
                try
                {
                    // The reassignment matters: the finally block stores the modifiable copy, not
                    // the read-only one.
                    metaObject = ObjMgr.GetObjectToModify(metaObject);
                    device = metaObject.Object as ILinkDevice;
                    if (device != null)
                    {
                        device.Enabled = true;
                    }
                }
                finally
                {
                    if (metaObject != null && metaObject.IsToModify)
                    {
                        // Here the handler instance is passed as the third argument, where the
                        // address handler passes its class name.
                        ObjMgr.SetObject(metaObject, true, this);
                    }
                }
            }
        }

        /// <summary>
        /// Same read, check, modify and store sequence as SetParentEnabled, applied to VlanEnabled
        /// instead of Enabled.
        /// </summary>
        private void SetParentVLanEnable(int handle, Guid objectGuid)
        {
            IMetaObjectStub metaObjectStub = ObjMgr.GetMetaObjectStub(handle, objectGuid);
            if (metaObjectStub == null || !typeof(ILinkDevice).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                return;
            }

            IMetaObject metaObject = ObjMgr.GetObjectToRead(handle, objectGuid);

            if (metaObject.Object is ILinkDevice device && !device.VlanEnabled)
            {
                try
                {
                    metaObject = ObjMgr.GetObjectToModify(metaObject);
                    device = metaObject.Object as ILinkDevice;
                    if (device != null)
                    {
                        device.VlanEnabled = true;
                    }
                }
                finally
                {
                    if (metaObject != null && metaObject.IsToModify)
                    {
                        ObjMgr.SetObject(metaObject, true, this);
                    }
                }
            }
        }

        /// <summary>
        /// For every enabled link device with a usable synchronous sample period, it sets the
        /// position task interval in the device object above it. The full device list, including
        /// disabled devices, is kept for publisher lookup.
        /// </summary>
        private static void SetMciPositionTasks()
        {
            // The list is materialised because DeviceRequiresPositionTaskSync enumerates it once
            // per subscribed link.
            List<ILinkDevice> links = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices().ToList();
            IEnumerable<ILinkDevice> enabledLinks = links.Where(d => d.Enabled);
            foreach (ILinkDevice link in enabledLinks)
            {
                long syncPeriod;
                if (DeviceRequiresPositionTaskSync(link, links, out syncPeriod))
                {
                    // The position task lives under the device object that owns the link device,
                    // not under the link device itself.
                    IDeviceObject behind = link.GetParentToRead<IDeviceObject>();
                    if (behind != null)
                    {
                        SetDevicePositionTask(behind.MetaObject.ProjectHandle, behind.MetaObject.ObjectGuid, syncPeriod);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the task configuration below the given object and rewrites the interval of each
        /// Position-kind CT task to the sample period in microseconds. For example, 1000 becomes
        /// "t#1000us".
        /// </summary>
        private static void SetDevicePositionTask(int handle, Guid guid, long sampleperiod)
        {
            // Guid.Empty means there is no task configuration below this object, and nothing is
            // changed.
            var taskguid = ObjectSearcher.FindObjectBelow<ITaskConfigObject>(handle, guid);
            if (taskguid != Guid.Empty)
            {
                var transferListPos = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, taskguid);
                foreach (var subObjectGuid in transferListPos.SubObjectGuids)
                {
                    var data = SystemInstances.ObjectMgr.GetObjectToRead(transferListPos.ProjectHandle, subObjectGuid);
                    if (data.Object is ICTTaskObject ctaskData)
                    {
                        if (ctaskData.CTTaskDefinition.CTKindOfTask == CTKindOfTask.Position)
                        {
                            try
                            {
                                // Comparing with the formatted string first means unchanged tasks
                                // are never checked out or stored.
                                if (((ITaskObject)ctaskData).Interval != $"t#{sampleperiod}us")
                                {
                                    IMetaObject write = SystemInstances.ObjectMgr.GetObjectToModify(data);
                                    if (write.Object is ICTTaskObject ctaskEditable)
                                    {
                                        ((ITaskObject)ctaskEditable).Interval = $"t#{sampleperiod}us";
                                    }
                                    SystemInstances.ObjectMgr.SetObject(write, true, nameof(AutoLinkPropHandler));
                                }
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Derives the sample period for a device from its synchronous links. A publish link
        /// supplies its own period; a subscribe link takes the period of the publish link with the
        /// same LinkId on any device. Later links overwrite earlier values, so the last match wins.
        /// </summary>
        static bool DeviceRequiresPositionTaskSync(ILinkDevice device, List<ILinkDevice> devices, out long sampleperiod)
        {
            sampleperiod = 0;
            foreach (ICyclicLink link in device.GetLinks())
            {
                if (link.LinkType == LinkType.Synchronous)
                {
                    if (link.LinkDirection == LinkDirection.Subscribe)
                    {
                        foreach (ILinkDevice linkDevice in devices)
                        {
                            foreach (ICyclicLink mapping in linkDevice.GetLinks())
                            {
                                // The break only leaves the current device's link list; a match on
                                // a later device in the list still overwrites the period.
                                if (mapping.LinkDirection == LinkDirection.Publish && mapping.LinkId == link.LinkId)
                                {
                                    sampleperiod = mapping.SamplePeriod;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        sampleperiod = link.SamplePeriod;
                    }
                }
            }
            // Zero means no synchronous link produced a period, including when a subscriber has no
            // matching publisher.
            return (sampleperiod > 0);
        }

        /// <summary>
        /// Creates the task to handle a late/missing data, send Event or timeout event.
        /// </summary>
        private void CreateEventTask(ICyclicLink link, int eventTaskId)
        {
            //Get the top most MCI application
            ICTApplication application = ProjectHelper.FindObjectBelow<ICTApplication>(ProjectHelper.FindObjectAbove<IDeviceObject>(link.MetaObject).MetaObject);
            // No application or task configuration means there is nowhere to put the task, and the
            // call does nothing.
            if (application != null)
            {
                //Find the task configuration
                ITaskConfigObject taskConfig = ProjectHelper.FindObjectBelow<ITaskConfigObject>(application.MetaObject);
                // An event task is only added when no Event-kind task with the internal name
                // Event{id} already exists, so repeated modifications do not create duplicates.
                if (taskConfig != null)
                {
                    //Get a list of the NgaTaskObjects of type 'Event Task' so we can check what Event tasks already exist and if we need to add a new one.
                    var ngaTaskObjects = taskConfig.Tasks.OfType<INgaTaskObject>().Where(task => ((ICTTaskObject)task).CTTaskDefinition.CTKindOfTask == CTKindOfTask.Event);
                    //Check if the Event Task we are interested in (e.g. Event1 Task) already exists.
                    if (!ngaTaskObjects.Where(task => ((ICTTaskObject)task).CTTaskDefinition.InternalName == $"Event{eventTaskId}").Any())
                    {
                        //If it doesn't then create it.
                        AddEventTask(taskConfig, eventTaskId);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a task of the specified kind to handle events (Late or Missing Data and  Timeout warnings)
        /// </summary>
        private void AddEventTask(ITaskConfigObject tConfig, int eventTaskId)
        {
            //Create the task
            INgaTaskObject eventTask = CoreHelper.CreateInstanceSafe<IObjectFactory>(ObjectGuids.Mcs.NgaTaskObjectFactory).Create() as INgaTaskObject;
            //Get the knowledge of what this task is and is capable of.
            ICTTaskDefinition nTask = GetTaskDefinitionFromParent(tConfig.MetaObject, eventTaskId);
            // A device that does not list "Event{id}" gives no definition, and no task is added.
            if (nTask == null)
            {
                // A device that reports no matching definition gets no task, so only
                // device-supported event ids are ever created.
                return;
            }
            // Kind and priority are copied from the definition the device reports as supported.
            eventTask.CTTaskDefinition = nTask;
            eventTask.KindOf = nTask.KindOfTask;
            eventTask.Priority = nTask.Priority;
            //Inital setup before we store the task in memory
            eventTask.POUs.Add(eventTask.CreatePOU(nTask.DefaultName));

            // If adding the task fails, the method returns before the program is created, leaving
            // no program without its task.
            try
            {
                //Add object to the task configuration
                ObjMgr.AddObject(tConfig.MetaObject.ProjectHandle, tConfig.MetaObject.ObjectGuid, Guid.NewGuid(), eventTask, ((ICTTaskObject)eventTask).CTTaskDefinition.DefaultName, -1);
            }
            catch (Exception)
            {
                return;
            }

            //Boilerplate code from Task branch of MVI communications where POU is implicity defined.            
            IImplementationObjectFactory iFactory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(ObjectGuids.Elrevia.StImplementationObjectFactory);
            // A structured-text program named after the task's default name is created alongside
            // the task configuration, with an empty VAR block.
            IPOUObject cpo = ComponentManager.Singleton.CreateInstance<IPOUObject>(ObjectGuids.Elrevia.POUObject);
            // A name rejected by CheckName skips program creation while the task itself remains
            // added.
            if (cpo.CheckName(nTask.DefaultName))
            {
                ((ITextVarDeclObject)cpo.Interface).TextDocument.Text = $"PROGRAM {nTask.DefaultName}\nVAR \n \n \nEND_VAR";
                // A program with the same name already existing is accepted silently, since the
                // task then uses the existing program.
                cpo.Implementation = iFactory.Create();

                try
                {
                    //Assign implicit logic to the task.
                    SystemInstances.ObjectMgr.AddObject(tConfig.MetaObject.ProjectHandle, tConfig.MetaObject.ParentObjectGuid, Guid.NewGuid(), cpo, nTask.DefaultName, -1);
                }
                catch (ObjectNameNotUniqueException2)
                {
                }
            }
        }

        /// <summary>
        /// Walks up from the task configuration to its device and asks the device interpreter for
        /// the supported task definition whose internal name is Event{taskid}.
        /// </summary>
        private ICTTaskDefinition GetTaskDefinitionFromParent(IMetaObject metaObject, int taskid)
        {
            IDeviceObject deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(metaObject);
            if (deviceObject != null)
            {
                ICTDeviceInterpreter deviceInterpreter = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
                return deviceInterpreter.SupportedTasks(deviceObject).FirstOrDefault(taskDefinition => (taskDefinition.InternalName == $"Event{taskid}"));
            }
            // Returned when no device object lies above the given meta object.
            return null;
        }
    }
}
