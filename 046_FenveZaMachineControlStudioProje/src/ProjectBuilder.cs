/*
 * Builds or extends a project in the development environment. It creates or opens a project, adds
 * device targets and option modules, adds application, task-configuration, POU and task objects
 * beneath them, and writes communication addresses into device objects. Create or
 * OpenPrimaryProject must run first, because almost every method uses the held project handle and
 * the device-name list those two set up. PopulateFromNetworkScan drives the full path: for each
 * selected scanned device it matches a description, adds a uniquely named target, adds default
 * objects and tasks, sets addresses, then adds option modules per slot. Edits follow a
 * get-to-modify, change, SetObject sequence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.ElreVia.Comms;
using FenveZa.CommsServer;
using FenveZa.Comms.Discovery;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using Guids = FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.NetworkScanner;
using FenveZa.MachineControlStudio.ProjectBuilder.Properties;
using FenveZa.OfflineCyclicData.Devices;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.PlcLogicObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.VarDeclObject;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    /// <summary>
    /// Holds at most one project at a time in _project. Create and OpenPrimaryProject return false
    /// while one is held, and Dispose closes it and clears the field so another can be created or
    /// opened.
    /// </summary>
    [TypeGuid("{37A21D3E-E33A-420B-BD1A-1AE7702D61ED}")]
    public class ProjectBuilder : IProjectBuilder, IDisposable
    {
        /// <summary>
        /// Passed as the third entry of the plug-device command parameters in AddOptionModule.
        /// </summary>
        public const string PlcTypeId = "4096";

        #region Fields

        /// <summary>
        /// Names already used by device objects. Create starts it empty and OpenPrimaryProject
        /// fills it from every device object. PopulateFromNetworkScan appends each target and
        /// module name it assigns. GenerateUniqueName reads it, so it is null until one of those
        /// two methods has run.
        /// </summary>
        private List<string> _deviceNames;

        /// <summary>
        /// Set once by the constructor and used for every device and adapter this class creates,
        /// and for the ObjectCreated notification that follows each one.
        /// </summary>
        private IObjectFactory _deviceObjectFactory;

        /// <summary>
        /// Null until Create or OpenPrimaryProject succeeds; Dispose closes it and sets it back to
        /// null.
        /// </summary>
        private IProject _project;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Throws when the component manager cannot supply a device object factory, so no instance
        /// exists without one.
        /// </summary>
        public ProjectBuilder()
        {
            _deviceObjectFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(
                Guids.ObjectGuids.Elrevia.DeviceObjectFactory);
            if (_deviceObjectFactory == null)
            {
                throw new NullReferenceException("Unable to create a Device Object Factory instance.");
            }
        }

        #endregion

        #region Properties

        private IObjectFactory DeviceObjectFactory
        {
            get
            {
                return _deviceObjectFactory;
            }
        }

        /// <summary>
        /// Looked up from the factory manager on every access rather than cached; AddTask uses it
        /// twice, for Create and ObjectCreated.
        /// </summary>
        private IObjectFactory TaskObjectFactory
        {
            get
            {
                return SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(
                    Guids.ObjectGuids.Elrevia.TaskObjectFactory);
            }
        }

        /// <summary>
        /// Task factory used by AddTaskDupNga when isNga is false.
        /// </summary>
        private IObjectFactory TaskObjectFactory_Dup
        {
            get
            {
                return SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(
                    Guids.ObjectGuids.Mcs.DupTaskObjectFactory);
            }
        }

        /// <summary>
        /// Task factory used by AddTaskDupNga when isNga is true.
        /// </summary>
        private IObjectFactory TaskObjectFactory_Nga
        {
            get
            {
                return SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(
                    Guids.ObjectGuids.Mcs.NgaTaskObjectFactory);
            }
        }

        public IProject Project
        {
            get
            {
                return _project;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// All public AddDefaultObjectsToTarget overloads end here. When the device has no PLC
        /// logic object below it, the call throws, or does nothing when allowNonProgrammable is
        /// true. Otherwise it gets or adds the application, makes it active, gets or adds the task
        /// configuration, then adds tasks. When tasksDup is given it wins over tasks, and isDup
        /// picks the Dup or Nga path. When both collections are null, only the application and task
        /// configuration are ensured.
        /// </summary>
        void AddDefaultObjectsToTarget(Guid deviceObjectId, Dictionary<ICTTaskDefinition, IecTimeInterval> tasksDup, List<Tuple<string, IecTimeInterval, KindOfTask>> tasks, IImplementationObjectFactory implementationObjectFactory, bool allowNonProgrammable, bool isDup)
        {
            var plcObjectId = GetPlcObjectId(deviceObjectId);
            if (plcObjectId == Guid.Empty)
            {
                if (!allowNonProgrammable)
                {
                    throw new Exception("There was a problem creating the PLC Logic object.");
                }
            }
            else
            {
                var applicationObjectId = AddApplicationObject(deviceObjectId);
                // The application is made active before the task configuration and tasks are added
                // beneath it.
                SetActiveApplication(applicationObjectId);
                var taskConfigObjectId = AddTaskConfigObject(applicationObjectId);

                if (tasksDup != null)
                {
                    if (isDup)
                    {
                        AddTasksDup(tasksDup, applicationObjectId, taskConfigObjectId, implementationObjectFactory);
                    }
                    else
                    {
                        AddTasksNga(tasksDup, applicationObjectId, taskConfigObjectId, implementationObjectFactory);
                    }
                }
                else if (tasks != null)
                {
                    AddTasks(tasks, applicationObjectId, taskConfigObjectId, implementationObjectFactory);
                }
            }
        }

        /// <summary>
        /// Passes Guid.Empty as the parent id; AddTarget uses this form for targets that have no
        /// parent object.
        /// </summary>
        Guid AddObject(IObject obj, string name)
        {
            return AddObject(obj, name, Guid.Empty);
        }

        /// <summary>
        /// Every AddObject overload gives the new object a fresh Guid and returns the id reported
        /// by the object manager.
        /// </summary>
        Guid AddObject(IObject obj, string name, IObject parentObject)
        {
            return SystemInstances.ObjectMgr.AddObject(
                _project.Handle, parentObject.MetaObject.ObjectGuid, Guid.NewGuid(), obj, name, -1);
        }

        Guid AddObject(IObject obj, string name, Guid parentObjectId)
        {
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, parentObjectId, Guid.NewGuid(), obj, name, -1);
        }

        /// <summary>
        /// Shared body of AddTaskDup and AddTaskNga. It builds a task from the Nga or Dup factory
        /// and takes its POU from either a new POU made with the implementation factory or an
        /// existing POU found by id. The POU name is the definition's InternalName for Nga and its
        /// DefaultName for Dup. A new POU is added under the application. For Dup the POU is marked
        /// with SetDUPLinkAlways. The task then gets a POU reference and is added under the task
        /// configuration.
        /// </summary>
        void AddTaskDupNga(ICTTaskDefinition taskDefinition, IecTimeInterval taskInterval, Guid applicationObjectId, Guid taskConfigObjectId, IImplementationObjectFactory pouImplementationObjectFactory, Guid existingPouGuid, bool isNga)
        {
            try
            {
                // Exactly one POU source is allowed. For example, a null factory with Guid.Empty
                // throws, and so does a factory together with a non-empty id.
                if ((pouImplementationObjectFactory == null && existingPouGuid == Guid.Empty) || (pouImplementationObjectFactory != null && existingPouGuid != Guid.Empty))
                {
                    throw new ArgumentException("You must specify only one of either pouImplementationFactory or existingPouName");
                }

                var taskObject = (ICTTaskObject)(isNga ? TaskObjectFactory_Nga : TaskObjectFactory_Dup).Create();
                taskObject.CTTaskDefinition = taskDefinition;
                // A null interval takes the definition's default interval string. Any other
                // interval, including an empty new IecTimeInterval, is written through its
                // ToString.
                taskObject.Interval = taskInterval == null ? taskDefinition.IntervalDefinition.Default : taskInterval.ToString();

                if (isNga)
                {
                    taskObject.Priority = taskDefinition.Priority;
                    taskObject.KindOf = taskDefinition.KindOfTask;

                    // For Nga cyclic tasks that have a watchdog, the watchdog is left disabled but
                    // its time and unit copy the task interval, with sensitivity "1".
                    if (taskObject.Watchdog != null && taskObject.KindOf == KindOfTask.CyclicTask)
                    {
                        taskObject.Watchdog.Enabled = false;
                        taskObject.Watchdog.Time = taskObject.Interval;
                        taskObject.Watchdog.TimeUnit = taskObject.IntervalUnit;
                        taskObject.Watchdog.Sensitivity = "1";
                    }
                }

                var pouName = isNga ? taskDefinition.InternalName : taskDefinition.DefaultName;

                IPOUObject pouObject;
                if (pouImplementationObjectFactory != null)
                {
                    pouObject = ComponentManager.Singleton
                        .CreateInstance<IPOUObject>(Guids.ObjectGuids.Elrevia.POUObject);
                }
                else
                {
                    // An existing POU is read from the engine's primary project by id. The as-cast
                    // yields null when that object is not a POU, and the next check then throws.
                    pouObject =
                        SystemInstances.ObjectMgr.GetObjectToRead(
                            SystemInstances.Engine.Projects.PrimaryProject.Handle, existingPouGuid)
                            .Object as
                        IPOUObject;
                }

                if (pouObject == null)
                {
                    throw new NullReferenceException("POU object could not be found");
                }

                // When CheckName rejects the definition's InternalName, the method returns without
                // adding a POU or a task and without raising an error.
                if (pouObject.CheckName(taskDefinition.InternalName))
                {
                    Guid pouObjectId;
                    string name;
                    if (pouImplementationObjectFactory != null)
                    {
                        // A new POU gets its implementation from the factory and an interface text
                        // built from the PouDefaultInterfaceText resource with pouName inserted.
                        pouObject.Implementation = pouImplementationObjectFactory.Create();
                        ((ITextVarDeclObject)pouObject.Interface).TextDocument.Text = string.Format(
                            Resources.PouDefaultInterfaceText,
                            pouName);
                        pouObjectId = AddObject(pouObject, pouName, applicationObjectId);
                        // A new POU is stored under pouName and the task refers to it by that
                        // same name; an existing POU is referred to by its own
                        // project name.
                        name = pouName;
                    }
                    else
                    {
                        // An existing POU keeps its own id and project name, and the task's POU
                        // reference uses that name.
                        pouObjectId = pouObject.MetaObject.ObjectGuid;
                        name = pouObject.MetaObject.Name;
                    }

                    if (pouObjectId == Guid.Empty)
                    {
                        throw new NullReferenceException("POU guid cannot be null");
                    }

                    if (!isNga)
                    {
                        // Only Dup tasks mark the POU with SetDUPLinkAlways(true); Nga tasks skip
                        // this.
                        DeviceHelper.SetDUPLinkAlways(_project.Handle, pouObjectId, true);
                    }

                    if (string.IsNullOrEmpty(name))
                    {
                        throw new NullReferenceException("POU name cannot be null");
                    }

                    // The POU reference is created by name, so name must match the POU object's
                    // name in the project.
                    var pouRef = (IPouObject)taskObject.CreatePOU(name);

                    if (pouRef == null)
                    {
                        throw new NullReferenceException("Task POU object cannot be null");
                    }

                    taskObject.POUs.Add(pouRef);

                    // The task is always named pouName, even when it refers to an existing POU
                    // under a different name.
                    var taskObjectId = AddObject(taskObject, pouName, taskConfigObjectId);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Can return null; SetTargetAddress skips setting address values in that case.
        /// </summary>
        ICTDeviceAddress CreateAddress()
        {
            return ComponentManager.Singleton.CreateInstance<ICTDeviceAddress>(Guids.ObjectGuids.Mcs.DeviceAddress);
        }

        /// <summary>
        /// Converts the identification's type to a string and passes type, id and version as the
        /// three-entry parameter array the device factory expects.
        /// </summary>
        IDeviceObject CreateDevice(IDeviceIdentification deviceIdentification)
        {
            return CreateDevice(deviceIdentification.Type.ToString(), deviceIdentification.Id, deviceIdentification.Version);
        }

        IDeviceObject CreateDevice(string type, string id, string version)
        {
            return (IDeviceObject)DeviceObjectFactory.Create(new[] { type, id, version });
        }

        /// <summary>
        /// Falls back to defaultName when the discovered name is null or empty, and again when
        /// MakeObjectNameValid turns the discovered name into an empty string. For example, a
        /// discovered name of "" with default "Drive" returns MakeObjectNameValid("Drive").
        /// </summary>
        string GenerateDeviceName(string discoveredName, string defaultName)
        {
            if (string.IsNullOrEmpty(discoveredName))
            {
                discoveredName = defaultName;
            }

            var validName = ProjectHelper.MakeObjectNameValid(discoveredName);

            if (string.IsNullOrEmpty(validName))
            {
                validName = ProjectHelper.MakeObjectNameValid(defaultName);
            }

            return validName;
        }

        /// <summary>
        /// Returns deviceName unchanged when it is unused, otherwise the first free "_n" suffix
        /// counting from 1. For example, with "Drive" and "Drive_1" taken and "Drive_2" free, it
        /// returns "Drive_2". It returns null once every suffix from _1 to _32767 is taken. The
        /// result is not added to _deviceNames here, so callers must add it themselves.
        /// </summary>
        string GenerateUniqueName(string deviceName)
        {
            if (!_deviceNames.Contains(deviceName))
            {
                return deviceName;
            }

            var i = 1;
            while (_deviceNames.Contains(deviceName + "_" + i))
            {
                i++;
                if (i > Int16.MaxValue)
                {
                    return null;
                }
            }

            return deviceName + "_" + i;
        }

        /// <summary>
        ///   The get default project location.
        /// </summary>
        /// <returns> The default project location. </returns>
        string GetDefaultProjectLocation()
        {
            // The first configured new-project location wins, and the user's Personal folder is
            // used when none is configured.
            if (OptionsHelper.NewProjectLocations.Count > 0)
            {
                return OptionsHelper.NewProjectLocations[0].ToString();
            }

            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// A null device gives Undefined; otherwise the device interpreter decides the program
        /// image type.
        /// </summary>
        CTProgramImageType GetDeviceType(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                return CTProgramImageType.Undefined;
            }

            return DeviceHelper.DeviceInterpreter.GetCTProgramImageType(deviceObject);
        }

        /// <summary>
        /// Guid.Empty gives Undefined. With isDeviceObjectId true, objectId must be the device
        /// itself. With false, the nearest device object above objectId is used, which is how
        /// AddTaskConfigObject classifies an application id.
        /// </summary>
        CTProgramImageType GetDeviceType(Guid objectId, bool isDeviceObjectId)
        {
            if (objectId == Guid.Empty)
            {
                return CTProgramImageType.Undefined;
            }

            if (isDeviceObjectId)
            {
                return GetDeviceType(
                    SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, objectId).Object as IDeviceObject);
            }

            return GetDeviceType(ProjectHelper.FindObjectAbove<IDeviceObject>(objectId));
        }

        /// <summary>
        /// Picks the first option module whose OptionId equals the drive's factory-fit option id,
        /// or the drive's EntryOption when none matches. The result can still be null.
        /// </summary>
        private INode GetFactoryFitInterface(INetworkScanDrive drive)
        {
            INode factoryFitInterface = null;
            foreach (var optionModule in drive.OptionModules)
            {
                if (optionModule.OptionId == drive.CommsDiscoveredDrive.FactoryFitOptionID)
                {
                    factoryFitInterface = optionModule.CommsDiscoveredNode;
                    break;
                }
            }

            if (factoryFitInterface == null)
            {
                factoryFitInterface = drive.EntryOption;
            }

            return factoryFitInterface;
        }

        /// <summary>
        /// Writes address into the RtInterfaceAddress of the first link device below the device. It
        /// does nothing when address is null, deviceGuid is empty or no link device exists. Any
        /// exception during the edit is swallowed, and SetObject is then called with commit false
        /// so the change is discarded. The IsToModify check keeps SetObject from running on a meta
        /// object that was never opened for modification.
        /// </summary>
        void SetRtEthernetAddress(int handle, Guid deviceGuid, IPAddress address)
        {
            if(address != null && deviceGuid != Guid.Empty)
            {
                var ethernetAdapter = ProjectHelper.FindObjectBelow<ILinkDevice>(SystemInstances.ObjectMgr.GetMetaObjectStub(handle, deviceGuid));
                if(ethernetAdapter != null)
                {
                    var metaObject = ethernetAdapter.MetaObject;
                    var commit = true;
                    try
                    {
                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(metaObject);
                        var linkDevice = metaObject.Object as ILinkDevice;
                        if(linkDevice != null)
                        {
                            linkDevice.RtInterfaceAddress = address;
                        }
                    }
                    catch
                    {
                        commit = false;
                    }
                    finally
                    {
                        if ((metaObject != null) && (metaObject.IsToModify))
                        {
                            SystemInstances.ObjectMgr.SetObject(metaObject, commit, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dup devices delegate to DeviceHelper. Other devices reuse the first application below
        /// the PLC logic object, or add one named ApplicationObjectDefaultName. The core
        /// AddDefaultObjectsToTarget checks that a PLC logic object exists before calling this.
        /// </summary>
        public Guid AddApplicationObject(Guid deviceObjectId)
        {
            var plcObjectId = GetPlcObjectId(deviceObjectId);
            if (GetDeviceType(deviceObjectId, true) == CTProgramImageType.Dup)
            {
                return DeviceHelper.AddApplicationObjectToPlcObject(plcObjectId, _project.Handle);
            }

            var applicationObjectId = ProjectHelper.FindObjectIdBelow<IApplicationObject>(plcObjectId);
            if (applicationObjectId == Guid.Empty)
            {
                var applicationObject = ComponentManager.Singleton.CreateInstance<IObject>(Guids.ObjectGuids.Elrevia.ApplicationObject);
                applicationObjectId = AddObject(applicationObject, Resources.ApplicationObjectDefaultName, plcObjectId);
            }

            return applicationObjectId;
        }

        /// <summary>
        /// List form: plain tasks through AddTasks, never the Dup or Nga path.
        /// </summary>
        public void AddDefaultObjectsToTarget(Guid deviceObjectId, List<Tuple<string, IecTimeInterval, KindOfTask>> tasks, IImplementationObjectFactory implementationObjectFactory, bool allowNonProgrammable)
        {
            AddDefaultObjectsToTarget(deviceObjectId, null, tasks, implementationObjectFactory, allowNonProgrammable, false);
        }

        /// <summary>
        /// Wraps one POU name, interval and task kind into a single-entry list for the list form.
        /// </summary>
        public void AddDefaultObjectsToTarget(Guid deviceObjectId, string pouName, IecTimeInterval interval, KindOfTask kindOfTask, IImplementationObjectFactory implementationObjectFactory, bool allowNonProgrammable)
        {
            var tasks = new List<Tuple<string, IecTimeInterval, KindOfTask>>
            {
                new Tuple<string, IecTimeInterval, KindOfTask>(pouName, interval, kindOfTask)
            };
            AddDefaultObjectsToTarget(deviceObjectId, null, tasks, implementationObjectFactory, allowNonProgrammable, false);
        }

        /// <summary>
        /// Dictionary form: Dup devices take the Dup path, and every other device type, not only
        /// Nga, takes the Nga path.
        /// </summary>
        public void AddDefaultObjectsToTarget(Guid deviceObjectId, Dictionary<ICTTaskDefinition, IecTimeInterval> tasks, IImplementationObjectFactory implementationObjectFactory, bool allowNonProgrammable)
        {
            AddDefaultObjectsToTarget(deviceObjectId, tasks, null, implementationObjectFactory, allowNonProgrammable, GetDeviceType(deviceObjectId, true) == CTProgramImageType.Dup);
        }

        /// <summary>
        /// Wraps one task definition and interval into a single-entry dictionary. The Dup or Nga
        /// choice is made the same way as in the dictionary form.
        /// </summary>
        public void AddDefaultObjectsToTarget(Guid deviceObjectId, ICTTaskDefinition taskDefinition, IecTimeInterval taskInterval, IImplementationObjectFactory implementationObjectFactory, bool allowNonProgrammable)
        {
            var tasks = new Dictionary<ICTTaskDefinition, IecTimeInterval> { { taskDefinition, taskInterval } };
            AddDefaultObjectsToTarget(deviceObjectId, tasks, null, implementationObjectFactory, allowNonProgrammable, GetDeviceType(deviceObjectId, true) == CTProgramImageType.Dup);
        }

        /// <summary>
        /// Uses the parent object's own id as the parent for the new device.
        /// </summary>
        public Guid AddDevice(IDeviceDescriptionEntry deviceId, IObject parentObject)
        {
            return AddDevice(deviceId, parentObject.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// The device is named after the entry's InstanceName. ObjectCreated runs after AddObject
        /// because it needs the new object's id.
        /// </summary>
        public Guid AddDevice(IDeviceDescriptionEntry deviceId, Guid parentObjectId)
        {
            var deviceIdentification = deviceId.DeviceDescription.DeviceIdentification;
            var deviceObject = CreateDevice(deviceIdentification);
            var deviceObjectId = AddObject(deviceObject, deviceId.InstanceName, parentObjectId);
            DeviceObjectFactory.ObjectCreated(_project.Handle, deviceObjectId);
            return deviceObjectId;
        }

        /// <summary>
        /// Only Runtime program-image devices get an adapter, and other types return Guid.Empty.
        /// Any exception while creating or adding the adapter also returns Guid.Empty.
        /// </summary>
        public Guid AddEthernetAdapter(Guid deviceObjectId)
        {
            if (GetDeviceType(deviceObjectId, true) != CTProgramImageType.Runtime)
            {
                return Guid.Empty;
            }

            try
            {
                var adapterObject = CreateDevice(DeviceDescriptionEntryFactory.EthernetAdapter.DeviceDescription.DeviceIdentification);
                var adapterObjectId = AddObject(adapterObject, DeviceDescriptionEntryFactory.EthernetAdapter.InstanceName, deviceObjectId);
                DeviceObjectFactory.ObjectCreated(_project.Handle, adapterObjectId);
                return adapterObjectId;
            }
            catch
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Uses the default instance name AppsModuleHelper gives for deviceId.
        /// </summary>
        public Guid AddOptionModule(Guid parentObjectId, string deviceId, int slotNumber)
        {
            return AddOptionModule(parentObjectId, deviceId, slotNumber, AppsModuleHelper.GetDefaultInstanceName(deviceId));
        }

        /// <summary>
        /// Parameter layout for the plug-device command: [0] project handle in invariant culture,
        /// [1] slot device id, [2] PlcTypeId, [3] module device id, [4] latest known version, [5]
        /// instance name. It returns the matched slot device's id, not a module id. It returns
        /// Guid.Empty when no slot below the parent has slotNumber or the command throws.
        /// </summary>
        public Guid AddOptionModule(Guid parentObjectId, string deviceId, int slotNumber, string name)
        {
            var parameters = new string[6];
            parameters[0] = _project.Handle.ToString(CultureInfo.InvariantCulture);
            parameters[2] = PlcTypeId;
            parameters[3] = deviceId;
            parameters[4] = DeviceHelper.LatestVersionAsString(deviceId);
            parameters[5] = name;

            var slotObjectId = Guid.Empty;
            foreach (var slotDevice in ProjectHelper.FindAllObjectsBelow<ISlotDeviceObject>(parentObjectId, typeof(ISlotDeviceObject)))
            {
                // A slot either supplies its device object through GetDeviceObject or is itself
                // the device object.
                var slotDeviceObject = slotDevice.GetDeviceObject() ?? slotDevice as IDeviceObject;
                if (slotDeviceObject != null && SlotNumberHelperEx.SlotNumber(slotDeviceObject) == slotNumber)
                {
                    parameters[1] = slotDeviceObject.MetaObject.ObjectGuid.ToString();
                    slotObjectId = slotDeviceObject.MetaObject.ObjectGuid;
                    break;
                }
            }

            if (slotObjectId != Guid.Empty)
            {
                try
                {
                    // Runs only when a matching slot was found, so parameters[1] is always filled
                    // at this point.
                    SystemInstances.Engine.CommandManager.GetCommand(Guids.CommandGuids.Elrevia.PlugDeviceCommand).ExecuteBatch(parameters);
                }
                catch (Exception)
                {
                    return Guid.Empty;
                }
            }

            return slotObjectId;
        }

        /// <summary>
        /// Adds the target with no parent object. Any exception from creation, adding or the
        /// ObjectCreated notification returns Guid.Empty.
        /// </summary>
        public Guid AddTarget(IDeviceIdentification deviceId, string name)
        {
            try
            {
                var deviceObject = CreateDevice(deviceId);
                var deviceObjectId = AddObject(deviceObject, name);
                DeviceObjectFactory.ObjectCreated(_project.Handle, deviceObjectId);
                return deviceObjectId;
            }
            catch
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// The device type is taken from the device above the application. Dup and Nga delegate to
        /// their DeviceHelper methods. Other types reuse the first task configuration below the
        /// application, or add one named TaskConfigObjectDefaultName.
        /// </summary>
        public Guid AddTaskConfigObject(Guid applicationObjectId)
        {
            if (GetDeviceType(applicationObjectId, false) == CTProgramImageType.Dup)
            {
                return DeviceHelper.AddTaskConfigObjectToApplication(applicationObjectId, _project.Handle);
            }

            if (GetDeviceType(applicationObjectId, false) == CTProgramImageType.Nga)
            {
                return DeviceHelper.AddTaskConfigObjectToNGAApplication(applicationObjectId, _project.Handle);
            }

            var taskConfigObjectId = ProjectHelper.FindObjectIdBelow<ITaskConfigObject>(applicationObjectId);
            if (taskConfigObjectId == Guid.Empty)
            {
                var taskConfigObject = ComponentManager.Singleton.CreateInstance<IObject>(Guids.ObjectGuids.Elrevia.TaskConfigObject);
                taskConfigObjectId = SystemInstances.ObjectMgr.AddObject(
                    _project.Handle, applicationObjectId, Guid.NewGuid(), taskConfigObject, Resources.TaskConfigObjectDefaultName, -1);
            }

            return taskConfigObjectId;
        }

        /// <summary>
        /// Adds a POU named pouName under the application, with its interface text from the
        /// resource and its implementation from the factory, so the factory must not be null. It
        /// then adds a task with the same name and a reference to that POU under the task
        /// configuration, and notifies the task factory. Kind and interval are set afterwards
        /// through a separate modify step.
        /// </summary>
        public void AddTask(string pouName, IecTimeInterval interval, KindOfTask kindOfTask, Guid applicationObjectId, Guid taskConfigObjectId, IImplementationObjectFactory pouImplementationObjectFactory)
        {
            var pouObject = ComponentManager.Singleton.CreateInstance<IPOUObject>(Guids.ObjectGuids.Elrevia.POUObject);
            ((ITextVarDeclObject)pouObject.Interface).TextDocument.Text = string.Format(Resources.PouDefaultInterfaceText, pouName);
            pouObject.Implementation = pouImplementationObjectFactory.Create();
            SystemInstances.ObjectMgr.AddObject(_project.Handle, applicationObjectId, Guid.NewGuid(), pouObject, pouName, -1);

            var taskObject = (ITaskObject)TaskObjectFactory.Create();
            var pouRef = taskObject.CreatePOU(pouName);
            taskObject.POUs.Add(pouRef);
            var taskObjectId = SystemInstances.ObjectMgr.AddObject(_project.Handle, taskConfigObjectId, Guid.NewGuid(), taskObject, pouName, -1);
            TaskObjectFactory.ObjectCreated(_project.Handle, taskObjectId);

            var metaObject = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, taskObjectId);
            try
            {
                taskObject = metaObject.Object as ITaskObject;
                if (taskObject != null)
                {
                    taskObject.KindOf = kindOfTask;
                    // The interval is written only for cyclic tasks with a non-null interval.
                    // Other kinds keep whatever interval the new task object already has.
                    if (taskObject.KindOf == KindOfTask.CyclicTask && interval != null)
                    {
                        taskObject.Interval = interval.ToString();
                    }
                }
            }
            finally
            {
                // The edit is committed whenever the meta object is in modify state, even when
                // setting kind or interval threw.
                if (metaObject != null && metaObject.IsToModify)
                {
                    SystemInstances.ObjectMgr.SetObject(metaObject, true, this);
                }
            }
        }

        /// <summary>
        /// Dup task that reuses the existing POU with id existingPouGuid.
        /// </summary>
        public void AddTaskDup(ICTTaskDefinition taskDefinition, IecTimeInterval taskInterval, Guid applicationObjectId, Guid taskConfigObjectId, Guid existingPouGuid)
        {
            AddTaskDupNga(taskDefinition, taskInterval, applicationObjectId, taskConfigObjectId, null, existingPouGuid, false);
        }

        /// <summary>
        /// Dup task with a new POU built from the implementation factory.
        /// </summary>
        public void AddTaskDup(ICTTaskDefinition taskDefinition, IecTimeInterval taskInterval, Guid applicationObjectId, Guid taskConfigObjectId, IImplementationObjectFactory pouImplementationObjectFactory)
        {
            AddTaskDupNga(taskDefinition, taskInterval, applicationObjectId, taskConfigObjectId, pouImplementationObjectFactory, Guid.Empty, false);
        }

        /// <summary>
        /// Nga task that reuses the existing POU with id existingPouGuid.
        /// </summary>
        public void AddTaskNga(ICTTaskDefinition taskDefinition, IecTimeInterval taskInterval, Guid applicationObjectId, Guid taskConfigObjectId, Guid existingPouGuid)
        {
            AddTaskDupNga(taskDefinition, taskInterval, applicationObjectId, taskConfigObjectId, null, existingPouGuid, true);
        }

        /// <summary>
        /// Nga task with a new POU built from the implementation factory.
        /// </summary>
        public void AddTaskNga(ICTTaskDefinition taskDefinition, IecTimeInterval taskInterval, Guid applicationObjectId, Guid taskConfigObjectId, IImplementationObjectFactory pouImplementationObjectFactory)
        {
            AddTaskDupNga(taskDefinition, taskInterval, applicationObjectId, taskConfigObjectId, pouImplementationObjectFactory, Guid.Empty, true);
        }

        /// <summary>
        /// One POU and one task per tuple (name, interval, kind). An empty list adds nothing, and
        /// an exception stops the remaining entries.
        /// </summary>
        public void AddTasks(List<Tuple<string, IecTimeInterval, KindOfTask>> tasksToCreate, Guid applicationObjectId, Guid taskConfigObjectId, IImplementationObjectFactory pouImplementationObjectFactory)
        {
            foreach (var task in tasksToCreate)
            {
                AddTask(task.Item1, task.Item2, task.Item3, applicationObjectId, taskConfigObjectId, pouImplementationObjectFactory);
            }
        }

        /// <summary>
        /// One Dup task per dictionary entry, each with a new POU from the shared factory.
        /// </summary>
        public void AddTasksDup(Dictionary<ICTTaskDefinition, IecTimeInterval> tasksToCreate, Guid applicationObjectId, Guid taskConfigObjectId, IImplementationObjectFactory pouImplementationObjectFactory)
        {
            foreach (var task in tasksToCreate)
            {
                AddTaskDup(task.Key, task.Value, applicationObjectId, taskConfigObjectId, pouImplementationObjectFactory);
            }
        }

        /// <summary>
        /// One Nga task per dictionary entry, each with a new POU from the shared factory.
        /// </summary>
        public void AddTasksNga(Dictionary<ICTTaskDefinition, IecTimeInterval> tasksToCreate, Guid applicationObjectId, Guid taskConfigObjectId, IImplementationObjectFactory pouImplementationObjectFactory)
        {
            foreach (var task in tasksToCreate)
            {
                AddTaskNga(task.Key, task.Value, applicationObjectId, taskConfigObjectId, pouImplementationObjectFactory);
            }
        }

        /// <summary>
        /// True only when the file exists and the user answers No, which is the default choice, to
        /// the overwrite prompt. A missing file or a Yes answer returns false.
        /// </summary>
        public bool CheckIfProjectExists(string project)
        {
            return File.Exists(project)
                && SystemInstances.Engine.MessageService.Prompt(Resources.ProjectAlreadyExists, PromptChoice.YesNo, PromptResult.No) == PromptResult.No;
        }

        /// <summary>
        /// Creates the project from the base name "Project" in the default location, with
        /// NameHelper choosing the final name.
        /// </summary>
        public bool Create()
        {
            var location = GetDefaultProjectLocation();
            return Create(NameHelper.GenerateProjectName("Project", location), location);
        }

        public bool Create(string name)
        {
            var location = GetDefaultProjectLocation();
            return Create(NameHelper.GenerateProjectName(name, location), location);
        }

        /// <summary>
        /// Refuses when a project is already held. Otherwise it creates a primary project that
        /// provides the language model and starts an empty device-name list.
        /// </summary>
        public bool Create(string name, string location)
        {
            if (_project != null)
            {
                return false;
            }

            _project = SystemInstances.Engine.Projects.CreateProject(
                location, name, new[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
            _deviceNames = new List<string>();
            return true;
        }

        /// <summary>
        /// Closes the held project, including a primary project adopted by OpenPrimaryProject.
        /// </summary>
        public void Dispose()
        {
            _project?.Close();
            _project = null;
        }

        /// <summary>
        /// Returns Guid.Empty when no PLC logic object exists below deviceGuid.
        /// </summary>
        public Guid GetPlcObjectId(Guid deviceGuid)
        {
            return ProjectHelper.FindObjectIdBelow<IPlcLogicObject>(deviceGuid);
        }

        /// <summary>
        /// Adopts the engine's primary project and seeds _deviceNames from every device object so
        /// later generated names avoid them. It returns false when a project is already held or
        /// there is no primary project.
        /// </summary>
        public bool OpenPrimaryProject()
        {
            if (_project != null)
            {
                return false;
            }

            _project = SystemInstances.Engine.Projects.PrimaryProject;
            _deviceNames = new List<string>();
            foreach (var deviceObject in ProjectHelper.FindAllObjects<IDeviceObject>())
            {
                _deviceNames.Add(deviceObject.MetaObject.Name);
            }

            return _project != null;
        }

        /// <summary>
        /// For each selected scanned device that matches a known description, adds a target with a
        /// unique name and, when it supports one, a background task. Drives also get their
        /// addresses and a module per populated slot, each with background and clock tasks. Devices
        /// of type INetworkScanCanOpenDevice get an address and a resolved coupler. Failures in
        /// AddDefaultObjectsToTarget or in the First lookups end the whole scan.
        /// </summary>
        public void PopulateFromNetworkScan(IList<INetworkScanDevice> discoveredDevices, IImplementationObjectFactory pouImplementationObjectFactory)
        {
            var devices = DeviceHelper.FenveZaDevices;
            var programmableModules = DeviceHelper.FenveZaProgrammableModules;
            var networkHelper = CoreHelper.CreateInstanceSafe<INetworkHelper>(Guids.ObjectGuids.Mcs.NetworkHelper);

            foreach (var discoveredDevice in discoveredDevices.Where(device => device.IsSelected))
            {
                var discoveredDeviceDetails = networkHelper.GetDeviceDetails(discoveredDevice);
                // A description matches when its type and id string equal the scanned details;
                // unmatched devices are skipped.
                var description = devices.Values.FirstOrDefault(
                    deviceDescription => deviceDescription.DeviceIdentification.Type == discoveredDeviceDetails.Type
                        && deviceDescription.DeviceIdentification.Id == discoveredDeviceDetails.Id?.ToString());

                if (description == null)
                {
                    continue;
                }

                // The resource name Drive is used unless the description's info is IDeviceInfo4,
                // which supplies DefaultInstanceName.
                var defaultName = Resources.Drive;
                var deviceInfo = description.DeviceInfo as IDeviceInfo4;
                if (deviceInfo != null)
                {
                    defaultName = deviceInfo.DefaultInstanceName;
                }

                var deviceName = GenerateDeviceName(discoveredDevice.DeviceName, defaultName);
                deviceName = GenerateUniqueName(deviceName);
                // The name is reserved before AddTarget so later devices in the same scan cannot
                // reuse it.
                _deviceNames.Add(deviceName);
                var deviceObjectId = AddTarget(description.DeviceIdentification, deviceName);

                // The first background task definition the new target supports is used. An empty
                // interval is passed, so its ToString is used rather than the definition default.
                // allowNonProgrammable is false, so a target without PLC logic throws here.
                var mainTask = DeviceHelper.DeviceInterpreter
                    .SupportedTasks(SystemInstances.ObjectMgr.GetObjectToRead(Project.Handle, deviceObjectId).Object as IDeviceObject)
                    .FirstOrDefault(task => task.CTKindOfTask == CTKindOfTask.Background);
                if (mainTask != null)
                {
                    AddDefaultObjectsToTarget(deviceObjectId, mainTask, new IecTimeInterval(), pouImplementationObjectFactory, false);
                }

                var drive = discoveredDevice as INetworkScanDrive;
                if (drive != null)
                {
                    var factoryFitInterface = GetFactoryFitInterface(drive);
                    IPAddress m750Address = null;
                    // The device's own IP is used as the interface address only when there is no
                    // factory-fit interface and IsM750 matches.
                    if (factoryFitInterface == null && IsM750(description.DeviceIdentification))
                    {
                        m750Address = discoveredDevice.Address?.IpAddress;
                    }

                    if (m750Address != null)
                    {
                        SetTargetAddress(deviceObjectId, discoveredDevice.Address, discoveredDevice.CommsDiscoveredNode.Protocol, m750Address);
                        SetRtEthernetAddress(Project.Handle, deviceObjectId, m750Address);
                    }
                    else
                    {
                        // Otherwise the factory-fit interface supplies the interface address, and
                        // it may be null. The runtime Ethernet address is set only when that
                        // interface has an IP-based address.
                        SetTargetAddress(deviceObjectId, discoveredDevice.Address, discoveredDevice.CommsDiscoveredNode.Protocol, factoryFitInterface);
                        if (factoryFitInterface?.Address != null && factoryFitInterface.Address.IsIPBased)
                        {
                            SetRtEthernetAddress(Project.Handle, deviceObjectId, factoryFitInterface.InterfaceAddress.IpAddress);
                        }
                    }

                    foreach (var slot in drive.Slots)
                    {
                        var optionModule = slot.OptionModule;
                        if (optionModule == null)
                        {
                            continue;
                        }

                        // isFFMCi is computed before the null-id check, so it receives a null id
                        // string when details or id are missing.
                        var optionDeviceDetails = networkHelper.GetDeviceDetails(optionModule);
                        var isFFMCi = DeviceTypeHelper.IsFFMCi(optionDeviceDetails?.Id?.ToString());
                        if (optionDeviceDetails?.Id == null)
                        {
                            continue;
                        }

                        // Factory-fit slots are skipped unless the module is FFMCi.
                        if (slot.SlotType == SlotType.FactoryFit && !isFFMCi)
                        {
                            continue;
                        }

                        // Modules are matched only against the programmable-module descriptions,
                        // by type and id string.
                        var moduleDescription = programmableModules.Values.FirstOrDefault(
                            deviceDescription => deviceDescription.DeviceIdentification.Type == optionDeviceDetails.Type
                                && deviceDescription.DeviceIdentification.Id == optionDeviceDetails.Id.ToString());
                        if (moduleDescription == null)
                        {
                            continue;
                        }

                        var moduleName = AppsModuleHelper.GetDefaultInstanceName(moduleDescription.DeviceIdentification.Id);
                        // The module name is reserved in _deviceNames only after its tasks have
                        // been added.
                        moduleName = GenerateUniqueName(moduleName);

                        Guid moduleObjectId;
                        if (isFFMCi)
                        {
                            // An FFMCi module is not plugged. The existing child device below the
                            // target that DeviceTypeHelper reports as FFMCi is used, and the slot
                            // is skipped when there is none.
                            var ffmciObject = ProjectHelper.FindAllObjectsBelow<IDeviceObject>(deviceObjectId)
                                ?.FirstOrDefault(childDevice => DeviceTypeHelper.IsFFMCi(childDevice));
                            var ffmciObjectId = ffmciObject?.MetaObject.ObjectGuid;
                            if (!ffmciObjectId.HasValue)
                            {
                                continue;
                            }

                            moduleObjectId = ffmciObjectId.Value;
                            SetRtEthernetAddress(Project.Handle, moduleObjectId, optionModule.Address.IpAddress);
                        }
                        else
                        {
                            // For other modules this is the slot device's id from AddOptionModule,
                            // which is Guid.Empty when no slot matched or plugging failed.
                            moduleObjectId = AddOptionModule(deviceObjectId, moduleDescription.DeviceIdentification.Id, optionModule.SlotId, moduleName);
                        }

                        SetTargetAddress(moduleObjectId, optionModule.Address, optionModule.CommsDiscoveredNode.Protocol, (INode)optionModule.CommsDiscoveredNode);

                        // First throws InvalidOperationException when the module does not support
                        // a background task or a clock task.
                        var backgroundTask = DeviceHelper.DeviceInterpreter
                            .SupportedTasks(SystemInstances.ObjectMgr.GetObjectToRead(Project.Handle, moduleObjectId).Object as IDeviceObject)
                            .First(task => task.CTKindOfTask == CTKindOfTask.Background);
                        var clockTask = DeviceHelper.DeviceInterpreter
                            .SupportedTasks(SystemInstances.ObjectMgr.GetObjectToRead(Project.Handle, moduleObjectId).Object as IDeviceObject)
                            .First(task => task.CTKindOfTask == CTKindOfTask.Clock);

                        // Background tasks get an empty interval and clock tasks get 4 ms. Going
                        // through the dictionary overload picks the Dup or Nga path from the
                        // module's type.
                        AddDefaultObjectsToTarget(
                            moduleObjectId,
                            new Dictionary<ICTTaskDefinition, IecTimeInterval>
                            {
                                { backgroundTask, new IecTimeInterval() },
                                { clockTask, new IecTimeInterval { Milliseconds = 4 } }
                            },
                            pouImplementationObjectFactory,
                            false);
                        _deviceNames.Add(moduleName);
                    }
                }

                var canOpenDevice = discoveredDevice as INetworkScanCanOpenDevice;
                if (canOpenDevice != null)
                {
                    SetTargetAddress(deviceObjectId, discoveredDevice.Address, discoveredDevice.CommsDiscoveredNode.Protocol, (INode)canOpenDevice.CommsDiscoveredCANOpenDevice);
                    // This branch reads the device through the engine's primary project handle
                    // rather than _project.
                    var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                    var metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, deviceObjectId);
                    var deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, metaObjectStub.ObjectGuid).Object as IDeviceObject;
                    if (deviceObject != null)
                    {
                        // Builds a coupler for the scanned device through a coupler scanner and a
                        // resolver manager created from fixed component ids with fixed arguments,
                        // then resolves it against the device object before setting the runtime
                        // Ethernet address.
                        var coupler = ComponentManager.Singleton
                            .CreateInstance<INetworkCouplerScanner>(new Guid("{CDF02AF1-9D7C-4C29-9594-C66713904620}"))
                            .GetCoupler(42007, 68, canOpenDevice);
                        ((IDeviceResolver)ComponentManager.Singleton
                            .CreateInstance<IDeviceResolverManager>(new Guid("{F965B8B5-97AC-4E64-89D4-5AFC84C300DD}"))
                            .GetCouplerResolver(deviceObject, coupler)).Resolve();
                        SetRtEthernetAddress(projectHandle, metaObjectStub.ObjectGuid, discoveredDevice.Address.IpAddress);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the held project's active application to the given id.
        /// </summary>
        public void SetActiveApplication(Guid applicationObjectId)
        {
            _project.ActiveApplication = applicationObjectId;
        }

        /// <summary>
        /// Takes the node's interface IP, or null when the node or its address is missing, and
        /// forwards it to the IPAddress overload.
        /// </summary>
        public void SetTargetAddress(Guid deviceObjectId, CommsAddress slotAddress, Protocol protocol, INode discovered = null)
        {
            IPAddress interfaceAddress = discovered?.InterfaceAddress?.IpAddress;
            SetTargetAddress(deviceObjectId, slotAddress, protocol, interfaceAddress);
        }

        /// <summary>
        /// Replaces the device's communication address. The address is built from slotAddress and
        /// protocol, plus the interface IP when one is given. If CreateAddress returns null, the
        /// communication address is set to null. The edit is committed in finally even when an
        /// exception occurred.
        /// </summary>
        public void SetTargetAddress(Guid deviceObjectId, CommsAddress slotAddress, Protocol protocol, IPAddress iNodeIp = null)
        {
            var metaObject = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, deviceObjectId);
            try
            {
                var deviceObject = metaObject.Object as IDeviceObject;
                if (deviceObject != null)
                {
                    var address = CreateAddress();
                    if (address != null)
                    {
                        address.SetCTAddress(slotAddress, protocol);
                        if (iNodeIp != null)
                        {
                            address.SetInterfaceAddress(iNodeIp);
                        }
                    }

                    deviceObject.CommunicationSettings.Address = (IDeviceAddress)address;
                }
            }
            finally
            {
                SystemInstances.ObjectMgr.SetObject(metaObject, true, this);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True only for a non-null identification whose Id equals one of two fixed strings.
        /// </summary>
        bool IsM750(IDeviceIdentification deviceIdent)
        {
            return deviceIdent != null && (deviceIdent.Id == "1060 0030" || deviceIdent.Id == "1060 0077");
        }

        #endregion
    }
}
