/*
 * Gives Python test scripts a set of edits on the primary project in the ElreVia engine. It can
 * replace devices with their newest or a different description, add targets, option modules and
 * child devices, and set addresses and gateways. It can also move, enable, disable and remove
 * objects, read and write POU text, create one task per matching POU, and log in or download
 * applications. Most methods find objects by GUID or name through ProjectHelper and the object
 * manager. They then either run a command through the command manager, or open the object for
 * modification and write it back with SetObject in a finally block. Replacing a single device
 * always goes through one command GUID, which takes a five-string argument array built by the two
 * Build…Arguments helpers. Some public methods catch failures and report false or Guid.Empty,
 * while others throw when no project is open or rethrow the first error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.STObject;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.VarDeclObject;
using _3S.ElreVia.WorkspaceObject;
using FenveZa.CommsServer;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using StorageFormatManager = FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.ProjectBuilder;
using FenveZa.OfflineCyclicData.Networks;
using FenveZa.TestAutomation.Tests;
using TestAutomationInterfaces.Python.Project;
using IDeviceObject = _3S.ElreVia.DeviceObject.IDeviceObject;
using IProjectInfoObject = _3S.ElreVia.ProjectInfoObject.IProjectInfoObject;
using _3S.ElreVia.LibManObject;

namespace FenveZa.TestAutomation.Python.Project
{
    /// <summary>
    /// Helper for specific project-related actions.
    /// </summary>
    internal class TestProjectHelperHelperScriptDriver : ITestProjectHelperScriptDriver
    {
        /// <summary>
        /// MCS device description entry factory to create ElreVia entry description.
        /// </summary>
        /// <returns>IDeviceDescriptionEntryFactory.</returns>
        private static IDeviceDescriptionEntryFactory _deviceDescriptionEntryFactory;

        /// <summary>
        /// ElreVia python script executor instance.
        /// </summary>
        private IScriptExecutor4 _executor;
        /// <summary>
        /// Device description entry factory
        /// </summary>
        private static IDeviceDescriptionEntryFactory DeviceDescriptionEntryFactory
        {
            // Creates the factory on the first read and stores it in the static field, so later
            // reads and all instances reuse it. If the stored value is still null, the next read
            // tries to create it again.
            get => _deviceDescriptionEntryFactory ??
                   (_deviceDescriptionEntryFactory = ObjectGuids.Mcs.DeviceDescriptionEntryFactory.CreateInstanceSafe<IDeviceDescriptionEntryFactory>());
        }
        /// <summary>
        /// Project Builder
        /// </summary>
        private static IProjectBuilder CreateProjectBuilder()
        {
            // Each call returns a new builder, and callers call OpenPrimaryProject on it before
            // adding devices or setting addresses.
            return ObjectGuids.Mcs.ProjectBuilder.CreateInstanceSafe<IProjectBuilder>();
        }

        /// <summary>
        /// Replace device command GUID
        /// </summary>
        private static Guid ReplaceDeviceCmdGuid => new Guid("361c88a2-559e-4893-9fc5-c2fc635dcbc4");

        /// <summary>
        /// Device interpreter.
        /// </summary>
        protected ICTDeviceInterpreter DeviceInterpreter => _interpreter ?? (_interpreter = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>());

        /// <summary>
        /// Cached device interpreter instance.
        /// </summary>
        private ICTDeviceInterpreter _interpreter;

        /// <summary>
        /// Throws unless the executor also implements IScriptExecutor4, so an instance built
        /// through this constructor always holds a usable executor.
        /// </summary>
        public TestProjectHelperHelperScriptDriver(IScriptExecutor executor)
        {
            // The as cast yields null for any other executor type, and the check below turns that
            // null into an exception instead of keeping it.
            _executor = executor as IScriptExecutor4;
            if (_executor == null)
            {
                throw new NoNullAllowedException("IScriptExecutor4 is required for the python script engine");
            }
        }


        /// <summary>
        /// Builds an instance without an executor; none of the methods below read the executor
        /// field.
        /// </summary>
        public TestProjectHelperHelperScriptDriver()
        {
        }

        /// <summary>
        /// Is the storage format updated to its latest version?
        /// </summary>
        public bool IsStorageFormatUpdated
        {
            get
            {
                try
                {
                    // Returns true only when a manager exists and reports that no update is
                    // required. With a null manager the lifted comparison is null == false, which
                    // evaluates to false.
                    return StorageFormatManager.SFMInstances.StorageFormatManagerOrNull?.StorageFormatUpdateRequired == false;
                }
                catch (Exception ex)
                {
                    // Something has gone wrong - just assume storage format manager didn't inform us about an update
                    return false;
                }
            }
        }

        /// <summary>
        /// Update all devices within the current project to the latest version.
        /// </summary>
        /// <returns></returns>
        public bool update_all_devices_to_latest()
        {
            // Returns false when there is no primary project or it does not implement IProject6,
            // so nothing is replaced in that case.
            var project = SystemInstances.Engine.Projects.PrimaryProject as IProject6;
            if (project != null)
            {
                // When the project info turns updates off, this reports success without touching
                // any device, so callers cannot tell a skip from a completed update.
                if (!ShouldPerformUpdate(project.Handle))
                {
                    return true;
                }
                var success = true;
                // Collects the meta stubs of every device in the project, and each one is replaced
                // on its own with its newest repository version.
                var deviceStubs = ProjectHelper.FindAllMetaObjects<IDeviceObject>();
                foreach (var deviceStub in deviceStubs)
                {
                    try
                    {
                        // An exception from one device does not stop the loop, so later devices
                        // are still replaced. The result becomes false if any replacement threw.
                        ExecuteReplaceCommand(deviceStub);
                    }
                    catch (Exception ex)
                    {
                        success = false;
                    }
                }

                return success;
            }

            return false;
        }

        // use the command to update all devices as this will replace all devices in one go
        public bool update_all_devices_to_latest2()
        {
            try
            {
                // we must not do this in undoable mode as that will cause a lock test
                var commandManager = SystemInstances.Engine.CommandManager as ICommandManager12;
                // Runs the update-all command with an empty argument array. If the command manager
                // is not ICommandManager12, nothing runs but the method still returns true.
                commandManager?.ExecuteCommand(CommandGuids.Mcs.UpdateAllDevicesCommand, new string[] { });
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Update a device to the latest version.
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <returns></returns>
        public bool update_device_to_latest(Guid deviceGuid)
        {
            // Unlike the bulk variant, a null engine is tolerated here and leads to the final
            // false.
            var project = SystemInstances.Engine?.Projects.PrimaryProject as IProject6;
            if (project != null)
            {
                if (!ShouldPerformUpdate(project.Handle))
                {
                    return true;
                }
                // Picks the first device stub whose object GUID matches. No match falls through to
                // false, just like a missing project.
                var deviceStub = ProjectHelper.FindAllMetaObjects<IDeviceObject>()
                    .FirstOrDefault((IMetaObjectStub stub) => stub.ObjectGuid == deviceGuid);
                if (deviceStub != null)
                {
                    try
                    {
                        ExecuteReplaceCommand(deviceStub);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        public Guid update_drive_to_different(string deviceId)
        {
            // Picks the first device whose interpreted identification reports product id 0, which
            // is the device this method replaces with the newest description of deviceId.
            var dscDevice = ProjectHelper.FindAllObjects<IDeviceObject>()
                .FirstOrDefault(d => DeviceHelper.DeviceInterpreter.GetCTDeviceIdentifcationInfo(d.DeviceInfo).ProductId == 0);
            if (dscDevice != null)
            {
                try
                {
                    // Returns the replaced device's GUID only when the command was issued. No
                    // matching description for deviceId, or any exception, ends in Guid.Empty.
                    if(ExecuteReplaceDifferentCommand(dscDevice, deviceId))
                    {
                        return dscDevice.MetaObject.ObjectGuid;
                    }
                }
                catch
                {
                }
            }
            return Guid.Empty;
        }

        public bool UpdateDeviceToDifferent(Guid deviceGuid, string newDeviceId)
        {
            try
            {
                // A missing object, a null result or an object that is not a device all lead to
                // false. Exceptions are swallowed.
                var objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.PrimaryProjectHandle, deviceGuid);
                if (objectToRead?.Object is IDeviceObject deviceObject)
                {
                    return ExecuteReplaceDifferentCommand(deviceObject, newDeviceId);
                }
            }
            catch
            {
            }
            return false;
        }

        public bool UpdateDeviceToDifferent(string deviceIdent, string newDeviceId)
        {
            // Text that parses as a GUID is treated as an object id, and anything else as a device
            // name. For example, "Drive1" is looked up by name, while a hyphenated GUID string
            // goes straight to the GUID overload.
            if(Guid.TryParse(deviceIdent, out var deviceGuid))
            {
                return UpdateDeviceToDifferent(deviceGuid, newDeviceId);
            }
            else
            {
                // Only the first device with that exact name is replaced; other devices with the
                // same name are left alone.
                var deviceObject = ProjectHelper.FindAllObjects<IDeviceObject>()?.FirstOrDefault(d => d.MetaObject.Name == deviceIdent);
                if(deviceObject != null)
                {
                    return UpdateDeviceToDifferent(deviceObject.MetaObject.ObjectGuid, newDeviceId);
                }
            }
            return false;
        }

        public Guid[] UpdateDevicesToDifferent(string existingDeviceId, string newDeviceId)
        {
            var result = new List<Guid>();
            // Selects devices by an exact match on their identification Id, whatever their type or
            // version.
            var deviceObjects = ProjectHelper.FindAllObjects<IDeviceObject>().Where(d => d.DeviceIdentification.Id == existingDeviceId);
            if(deviceObjects != null && deviceObjects.Count() > 0)
            {
                // Copies the matches into a list so the loop walks a fixed set. The deferred Where
                // query would otherwise be evaluated again while replacements change the project.
                var deviceList = new List<IDeviceObject>();
                deviceList.AddRange(deviceObjects);
                foreach (var device in deviceList)
                {
                    try
                    {
                        // Only devices whose replace command was issued are added to the result.
                        // Devices that threw, or had no matching new description, are skipped
                        // silently.
                        if (ExecuteReplaceDifferentCommand(device, newDeviceId))
                        {
                            result.Add(device.MetaObject.ObjectGuid);
                        }
                    }
                    catch
                    {

                    }
                }
            }
            // Returns an empty array when no device had the existing id or none could be replaced.
            return result.ToArray();
        }

        public bool update_drive_address(Guid deviceId, string address)
        {
            if (deviceId != Guid.Empty)
            {
                // A null address gives null != true, so it is rejected here together with
                // addresses whose text ends in anything other than "0".
                if (address?.EndsWith("0") != true)
                {
                    // Only support the first option slot addresses at the moment.
                    return false;
                }

                // For example, an address string ending in "0" but without an opening parenthesis
                // returns false before CommsAddress.TryParse is reached.
                if (!address.Contains("("))
                {
                    return false;
                }

                CommsAddress addressToSet;
                if (CommsAddress.TryParse(address, out addressToSet))
                {
                    // Opens a new builder on the primary project, then writes the parsed address
                    // to the device with the Ethernet protocol.
                    var builder = CreateProjectBuilder();
                    builder.OpenPrimaryProject();
                    // Don't have RTU Protocol supported yet.  That will complicate the python tests.
                    builder.SetTargetAddress(deviceId, addressToSet, Protocol.EthernetProtocol(), null);
                    // The application lookup happens after the address is written. A device
                    // without an application therefore returns false even though its address has
                    // already changed.
                    var app = deviceId.FindObjectBelow<IApplicationObject>();
                    if (app != null)
                    {
                        builder.SetActiveApplication(app.MetaObject.ObjectGuid);
                        var device = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.PrimaryProjectHandle,
                            deviceId).Object as IDeviceObject;
                        // The final result comes from the gateway check: true when the device
                        // already points to a known gateway or one could be assigned.
                        return CheckSetGateway(device);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Make sure the device refers to an existing gateway; if it doesn't, assign the gateway
        /// that uses the default gateway driver.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private static bool CheckSetGateway(IDeviceObject device)
        {
            // A null device returns false, which covers the case where the object read in
            // update_drive_address was not a device.
            if (device == null)
            {
                return false;
            }
            // When the device's configured gateway GUID resolves to an existing gateway, nothing
            // is modified and the method returns true.
            var gateway = SystemInstances.OnlineMgr.GetGateway(device.CommunicationSettings.Gateway);
            if (gateway == null)
            {
                IMetaObject deviceMeta = null;
                try
                {
                    // The device is opened for modification before the gateway search. The finally
                    // block therefore writes it back even when no gateway is found and false is
                    // returned.
                    deviceMeta = APEnvironment.ObjectMgr.GetObjectToModify(device.MetaObject);
                    // Chooses the first known gateway whose driver GUID equals the MCS gateway
                    // driver, and stores its GUID in the device's communication settings.
                    gateway = SystemInstances.OnlineMgr.GetGateways().FirstOrDefault(g => g.DriverGuid == ObjectGuids.Mcs.GatewayDriver);
                    if (gateway == null)
                    {
                        return false;
                    }
                    ((IDeviceObject)deviceMeta.Object).CommunicationSettings.Gateway = gateway.GatewayGuid;
                }
                finally
                {
                    if (deviceMeta != null)
                    {
                        // Passes IsToModify as the change flag, releasing the modifiable copy and
                        // saving the gateway assignment made above.
                        APEnvironment.ObjectMgr.SetObject(deviceMeta, deviceMeta.IsToModify, null);
                    }
                }
            }

            return true;
        }

        private static void ExecuteReplaceCommand(IMetaObjectStub deviceStub)
        {
            // we must not do this in undoable mode as that will cause a lock test
            var commandManager = SystemInstances.Engine.CommandManager as ICommandManager12;
            // The null-conditional call means nothing runs and no error is raised when the command
            // manager is not an ICommandManager12.
            commandManager?.ExecuteCommand(ReplaceDeviceCmdGuid, BuildReplaceDeviceArguments(deviceStub));
        }

        private static bool ExecuteReplaceDifferentCommand(IDeviceObject device, string newDeviceId)
        {
            // The arguments are empty when the device is null or no newest description has the
            // requested id; in that case no command runs and false is returned.
            var args = BuildReplaceDifferentDeviceArguments(device, newDeviceId);
            if(args.Length > 0)
            {
                // we must not do this in undoable mode as that will cause a lock test
                var commandManager = SystemInstances.Engine.CommandManager as ICommandManager12;
                commandManager?.ExecuteCommand(ReplaceDeviceCmdGuid, args);
                // True only means the replace command was handed to the command manager; its
                // outcome is not checked here.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Build the argument set to replace a device.
        /// </summary>
        /// <param name="deviceStub">Device to replace.</param>
        /// <returns>Replace device argument set.</returns>
        private static string[] BuildReplaceDeviceArguments(IMetaObjectStub deviceStub)
        {
            // Reads the current object behind the stub to get its identification. If the object is
            // not a device, an empty argument array is returned.
            var objectToRead = SystemInstances.ObjectMgr.GetObjectToRead(deviceStub.ProjectHandle, deviceStub.ObjectGuid);
            if (objectToRead.Object is IDeviceObject deviceToRead)
            {
                // Argument order is project handle, device type, device id, target version and the
                // GUID of the object being replaced; the different-device builder uses the same
                // layout.
                return new string[]
                {
                    deviceStub.ProjectHandle.ToString(),
                    deviceToRead.DeviceIdentification.Type.ToString(),
                    deviceToRead.DeviceIdentification.Id,
                    GetLatestDeviceVersion(deviceToRead),
                    deviceToRead.MetaObject.ObjectGuid.ToString()
                };
            }

            return new string[] { };
        }

        private static string[] BuildReplaceDifferentDeviceArguments(IDeviceObject currentDevice, string newDeviceId)
        {
            if(currentDevice != null)
            {
                // Finds the newest description for the new id, comparing only the Id and not the
                // type. The new description's own type is then used in the arguments.
                var latestDeviceVersion = DeviceHelper.AllDevicesLatestOnly.FirstOrDefault(d => d.DeviceIdentification.Id == newDeviceId);
                if (latestDeviceVersion != null)
                {
                    // The handle and GUID come from the current device, while the type, id and
                    // version come from the new description, so the existing object is swapped in
                    // place.
                    return new string[]
                    {
                        currentDevice.MetaObject.ProjectHandle.ToString(),
                        latestDeviceVersion.DeviceIdentification.Type.ToString(),
                        latestDeviceVersion.DeviceIdentification.Id,
                        latestDeviceVersion.DeviceIdentification.Version,
                        currentDevice.MetaObject.ObjectGuid.ToString()
                    };
                }
            }
            return new string[] { };
        }

        /// <summary>
        /// Get the latest version for a device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <returns>Latest device version.</returns>
        private static string GetLatestDeviceVersion(IDeviceObject device)
        {
            // Scans every description in the device repository for entries with the same type and
            // id as the device, and keeps the highest version.
            var repository = CoreHelper.GetSystemInstance<IDeviceRepository3>();

            // Starts from 0.0 so that any parsed repository version replaces it. If no description
            // matches, the result is the string "0.0".
            var compareWith = new Version(0, 0);

            foreach (var deviceWithId in repository.GetAllDevices())
            {
                if (deviceWithId.DeviceIdentification.Type == device.DeviceIdentification.Type &&
                    deviceWithId.DeviceIdentification.Id == device.DeviceIdentification.Id)
                {
                    var v = Version.Parse(deviceWithId.DeviceIdentification.Version);
                    if (v > compareWith)
                    {
                        compareWith = v;
                    }
                }
            }

            return compareWith.ToString();
        }

        /// <summary>
        /// Check if updating devices should be performed.
        /// </summary>
        /// <param name="handle">Project descriptor handle.</param>
        /// <returns>Yes/No.</returns>
        private static bool ShouldPerformUpdate(int handle)
        {
            // Uses the first project info object. When there is none the id is Guid.Empty and the
            // method falls through to performing the update.
            var firstProjectInfoObjectId = ProjectHelper.FindAllObjectIds<IProjectInfoObject>().FirstOrDefault();
            if (firstProjectInfoObjectId != Guid.Empty)
            {
                IProjectInfoObject projectInfoObject = SystemInstances.ObjectMgr.GetObjectToRead(handle, firstProjectInfoObjectId).Object as IProjectInfoObject;
                // The UpdateDevices value must parse as a boolean such as "True" or "false". A
                // missing key or any other text leaves the default of true.
                if (projectInfoObject != null && projectInfoObject.ContainsValue("UpdateDevices") && bool.TryParse(projectInfoObject.GetValue("UpdateDevices").ToString(), out var shouldUpdate))
                {
                    return shouldUpdate;
                }
            }
            return true;
        }

        private static IEnumerable<IObject> FindObjectsToMove(Guid parentObjectGuid)
        {
            // Selects the direct children of the given parent (Guid.Empty selects top-level
            // objects), skipping library managers, devices, hidden, transient and project info
            // objects, link networks, workspace and task configuration objects.
            return ProjectHelper.FindAllObjects<IObject>().Where(o =>
                o.MetaObject.ParentObjectGuid == parentObjectGuid &&
                !(o is ILibManObject) &&
                !(o is IDeviceObject) &&
                !(o is IHiddenObject) &&
                !(o is ITransientObject) &&
                !(o is IProjectInfoObject) &&
                !(o is ILinkNetwork) &&
                !(o is IWorkspaceObject) &&
                !(o is ITaskConfigObject));
        }

        public bool set_connector_parameter_value(Guid deviceGuid, int connectorId, long parameterid, string value)
        {
            // Throws instead of returning false when no project is open, which differs from the
            // move methods.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                throw new Exception("No project open");
            }
            var handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            // Matches both the primary project handle and the device GUID, so devices with the
            // same GUID in other projects are ignored.
            var dev = (ProjectHelper.FindAllObjects<IDeviceObject>()
                .FirstOrDefault(o => o.MetaObject.ProjectHandle == handle && o.MetaObject.ObjectGuid == deviceGuid));
            if (dev == null)
            {
                return false;
            }

            // The lambda records failures in this flag. The method returns true only when
            // TryModifyObject succeeds and the flag stayed true.
            bool returnval = true;
            return CoreHelper.TryModifyObject(dev.MetaObject.ObjectGuid, (deviceInfo) =>
            {
                // Replaces dev with the modifiable copy handed to the lambda, so the parameter
                // write below lands on the object that TryModifyObject saves.
                dev = ((IDeviceObject)deviceInfo.Object);
                // Looks up the connector by id; a missing connector leaves hostParms null and the
                // method reports false.
                var hostParms = dev.Connectors.Cast<IConnector>().FirstOrDefault((c) => c.ConnectorId == connectorId)?.HostParameterSet;
                if (hostParms == null)
                {
                    returnval = false;
                    return;
                }
                if (!hostParms.Contains(parameterid))
                {
                    returnval = false;
                    return;
                }
                var theParameter = hostParms.GetParameter(parameterid);
                if (theParameter == null)
                {
                    returnval = false;
                    return;
                }
                else
                {
                    // Stores the value as the given string; the parameter object handles how it is
                    // interpreted.
                    theParameter.Value = value;
                }
            }) && returnval;
        }

        private int counter_;
        /// <summary>
        /// Adds a device under the given parent. Passing "LATEST" as the version selects the newest
        /// description with the given id and type; any other text must equal a description's
        /// version exactly.
        /// </summary>
        public Guid add_child(Guid parent, int type, string deviceId, string version)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                throw new Exception("No project open");
            }

            counter_++;
            var projectBuilder = CreateProjectBuilder();
            projectBuilder.OpenPrimaryProject();
            // The "LATEST" comparison is case-sensitive, so "latest" is treated as a literal
            // version string and will usually match nothing.
            var deviceDescription = version == "LATEST"
                ? DeviceHelper.AllDevicesLatestOnly.FirstOrDefault(d =>
                    d.DeviceIdentification.Id == deviceId && d.DeviceIdentification.Type == type)
                : DeviceHelper.AllDevices.FirstOrDefault(d =>
                    d.DeviceIdentification.Id == deviceId &&
                    d.DeviceIdentification.Type == type &&
                    d.DeviceIdentification.Version == version);
            if (deviceDescription != null)
            {
                // Wraps the description in an MCS entry and returns the GUID the builder gives the
                // new child device.
                return projectBuilder.AddDevice(DeviceDescriptionEntryFactory.CreateDeviceDescriptionEntry(deviceDescription), parent);
            }
            // Returns Guid.Empty when no description matches the id, type and version.
            return Guid.Empty;
        }

        /// <summary>
        /// Builds a target, and optionally a child device on it, from the key/value configuration
        /// variables that TestManager returns for the server, project and configuration number.
        /// </summary>
        public Guid add_configuration_device(string server, string project, int configuration)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                throw new Exception("No project open");
            }
            counter_++;
            var projectBuilder = CreateProjectBuilder();
            projectBuilder.OpenPrimaryProject();
            var deviceId = string.Empty;
            // -1 marks "not configured" for both types. The check after the loop uses it to reject
            // configurations that lack a DeviceType key.
            var deviceType = -1;
            var hasParent = false;
            var backupDeviceId = string.Empty;
            var backupDeviceType = -1;
            var address = string.Empty;
            var rtuComPort = 0;
            BaudRate.T_BAUD_RATE? rtuBaud = null;
            // Unknown keys are ignored, and a key that appears more than once keeps its last
            // value.
            foreach (var configurationLine in TestManager.GetConfigurationVariables(server, project, configuration))
            {
                switch (configurationLine.Key)
                {
                    case "DeviceId":
                        deviceId = configurationLine.Value;
                        break;
                    case "Address_1":
                        address = configurationLine.Value;
                        break;
                    case "DeviceType":
                        // int.TryParse sets the output to 0 when parsing fails, so a non-numeric
                        // DeviceType becomes 0 and passes the -1 check below.
                        int.TryParse(configurationLine.Value, out deviceType);
                        break;
                    case "Parent_DeviceId":
                        backupDeviceId = configurationLine.Value;
                        // Either parent key switches to parent mode. In that mode the parent id
                        // and type choose the target, and the configured device becomes its child.
                        hasParent = true;
                        break;
                    case "Parent_DeviceType":
                        int.TryParse(configurationLine.Value, out backupDeviceType);
                        hasParent = true;
                        break;
                    case "RTU_COM_Port":
                        int.TryParse(configurationLine.Value, out rtuComPort);
                        break;
                    case "RTU_Baud_Rate":
                        // Only 115200, 57600, 38400 and 19200 are accepted. Any other value leaves
                        // rtuBaud null, which makes an RTU setup throw later.
                        if (int.TryParse(configurationLine.Value, out var baudRate))
                        {
                            if (IsValidBaudRate(baudRate))
                            {
                                rtuBaud = BaudRate.Convert(baudRate);
                            }
                        }
                        break;
                }
            }

            // if no deviceId or deviceType specified then you need to throw
            if (string.IsNullOrEmpty(deviceId) || deviceType == -1)
            {
                throw new Exception("No device Id specified");
            }

            IDeviceDescription deviceToAdd = null;

            // With a parent, the search uses the parent id and type instead of the device's. The
            // loop does not break, so the last matching entry wins.
            foreach (var deviceI in DeviceHelper.FenveZaDevices)
            {
                if (deviceI.Key.DeviceId == (hasParent ? backupDeviceId : deviceId) &&
                    deviceI.Key.DeviceType == (hasParent ? backupDeviceType : deviceType))
                {
                    deviceToAdd = deviceI.Value;
                }
            }

            if (deviceToAdd == null)
            {
                throw new Exception("No driveinfo found");
            }

            // Names the target after the description name plus the counter with spaces removed.
            // For example, "Drive X" with counter 3 becomes "DriveX3".
            var mainDevice = projectBuilder.AddTarget(deviceToAdd.DeviceIdentification,
                (deviceToAdd.DeviceInfo.Name + counter_).Replace(" ", ""));
            if (hasParent)
            {
                var guid = Guid.Empty;
                // An FFMCi child is not added. Instead the first FFMCi device already created
                // below the new target is used, and Guid.Empty is used when none exists.
                if (DeviceTypeHelper.IsFFMCi(deviceId))
                {
                    guid = ProjectHelper.FindAllObjectsBelow<IDeviceObject>(mainDevice)
                        .FirstOrDefault((IDeviceObject d) => DeviceTypeHelper.IsFFMCi(d))?.MetaObject.ObjectGuid ?? Guid.Empty;
                }
                else
                {
                    // Other children are added as option modules in the slot taken from Address_1.
                    // GetSlot uses CommsAddress.Parse, which throws on an invalid address.
                    guid = projectBuilder.AddOptionModule(mainDevice, deviceId, GetSlot(address));
                }

                // The address goes to the child, not the target. An address that cannot be parsed
                // leaves the child without one and no error is raised.
                if (CommsAddress.TryParse(address, out var comsAddress))
                {
                    // A COM port above 0 selects RTU, which requires a valid baud rate. Otherwise
                    // Ethernet is used, and the last argument is passed as null.
                    projectBuilder.SetTargetAddress(guid, comsAddress, rtuComPort > 0 ? 
                        Protocol.RTUProtocol(rtuComPort, rtuBaud ?? throw new Exception("RTU specified however invalid baud rate")) : Protocol.EthernetProtocol(), null);
                }
                // Parent mode returns the child's GUID instead of the target's.
                return guid;
            }

            if (CommsAddress.TryParse(address, out var commAddress))
            {
                projectBuilder.SetTargetAddress(mainDevice, commAddress, rtuComPort > 0 ? 
                    Protocol.RTUProtocol(rtuComPort, rtuBaud ?? throw new Exception("RTU specified however invalid baud rate")) : Protocol.EthernetProtocol(), null);
            }

            return mainDevice;
        }

        public bool move_all_objects_from_named_device(string sourceDeviceName, Guid targetApplicationGuid, bool skipIfExists)
        {
            try
            {
                if (SystemInstances.Engine.Projects.PrimaryProject == null)
                {
                    return false;
                }

                // Finds the first device object with exactly this name. A missing device, missing
                // project or missing application returns false.
                var sourceDevice = ProjectHelper.FindAllObjects<IObject>().FirstOrDefault((IObject o) =>
                    ProjectHelper.IsObjectOfType<IDeviceObject>(o) && o.MetaObject.Name == sourceDeviceName);

                if (sourceDevice == null)
                {
                    return false;
                }

                var sourceApp = ProjectHelper.FindObjectBelow<IApplicationObject>(sourceDevice.MetaObject.ObjectGuid);

                if (sourceApp == null)
                {
                    return false;
                }

                // Moves the direct children of the source device's application into the target
                // application, using the same filter as the global move.
                var result = move_objects_to_application(sourceApp.MetaObject.ObjectGuid, targetApplicationGuid);

                if (result)
                {
                    try
                    {
                        // If the source device sits below another device, that owning device is
                        // removed instead of the source device. Removal errors are ignored, and
                        // the move result still stands.
                        var ownerDevice = ProjectHelper.FindObjectAbove<IDeviceObject>(sourceDevice);
                        var objectToRemove = ownerDevice != null ? ownerDevice.MetaObject : sourceDevice.MetaObject;

                        if (objectToRemove != null)
                        {
                            SystemInstances.ObjectMgr.RemoveObject(objectToRemove.ProjectHandle, objectToRemove.ObjectGuid);
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // A name clash counts as success only when skipIfExists is set. Any other
                // exception, including a clash without the flag, is rethrown.
                if (e is ObjectNameNotUniqueException && skipIfExists)
                {
                    return true;
                }
                throw;
            }
        }

        public bool move_all_global_objects_to_application(Guid targetApplicationGuid)
        {
            // Guid.Empty as the source parent selects top-level objects, so every non-excluded
            // root object is moved into the application.
            return move_objects_to_application(Guid.Empty, targetApplicationGuid);
        }

        public bool move_objects_to_application(Guid sourceApplicationId, Guid targetApplicationGuid)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return false;
            }
            var objectsToMove = FindObjectsToMove(sourceApplicationId);
            Exception firstException = null;
            // Every object is attempted even after a failure. The first exception is thrown only
            // at the end, so objects moved before and after it stay moved.
            foreach (IObject objectToMove in objectsToMove)
            {
                try
                {
                    // Inserts each moved object at index 0 under the target application.
                    SystemInstances.ObjectMgr.MoveObject(
                        SystemInstances.Engine.Projects.PrimaryProject.Handle,
                        objectToMove.MetaObject.ObjectGuid, targetApplicationGuid, 0);
                }
                catch (Exception ex)
                {
                    if (firstException == null)
                    {
                        firstException = ex;
                    }
                }
            }
            if (firstException != null)
            {
                throw firstException;
            }
            return true;
        }

        /// <summary>
        /// Add tasks from a pou.
        /// </summary>
        /// <param name="deviceGuid">Device guid.</param>
        /// <param name="applicationGuid">Owner application guid.</param>
        /// <param name="interval">Task interval to create.</param>
        /// <param name="timeUnit">Task interval time unit.</param>
        /// <returns>Whether task was added or not.</returns>
        public bool add_tasks_from_pous(Guid deviceGuid, Guid applicationGuid, int interval, string timeUnit)
        {
            // An unknown time unit makes GetTimeInterval return null. Tasks are then added with a
            // null interval instead of the call failing.
            return (add_tasks_from_pous(deviceGuid, applicationGuid, GetTimeInterval(interval, timeUnit), null));
        }

        public ITestPOUTimeInterval GetTestPOUTimeInterval(string pouName, int timeInterval, string timeUnit)
        {
            var pouInterval = GetTimeInterval(timeInterval, timeUnit);
            if (pouInterval != null)
            {
                // Pairs the POU name with the interval, so the list overload can give each POU its
                // own timing.
                return new TestPOUTimeInterval(pouName, pouInterval);
            }

            // Returns null for unrecognised units, so callers must filter such entries out before
            // building a list.
            return null;
        }

        /// <summary>
        /// Add tasks from a pou.
        /// </summary>
        /// <param name="deviceGuid">Device guid.</param>
        /// <param name="applicationGuid">Owner application guid.</param>
        /// <param name="iecTimeIntervals">Task intervals to create, per pou.</param>
        /// <returns>Whether task was added or not.</returns>
        public bool add_tasks_from_pous(Guid deviceGuid, Guid applicationGuid, IEnumerable<ITestPOUTimeInterval> iecTimeIntervals)
        {
            // An empty list is treated the same as none, and both branches pass a null shared
            // interval.
            if (iecTimeIntervals != null && iecTimeIntervals.Any())
            {
                return (add_tasks_from_pous(deviceGuid, applicationGuid, null, iecTimeIntervals));
            }
            return (add_tasks_from_pous(deviceGuid, applicationGuid, null, null));

        }

        /// <summary>
        /// Add tasks from a pou.
        /// </summary>
        /// <param name="deviceGuid">Device guid.</param>
        /// <param name="applicationGuid">Owner application guid.</param>
        /// <param name="iecTimeInterval">Task interval to create.</param>
        /// <param name="iecTimeIntervals">Task intervals to create, per pou.</param>
        /// <returns>Whether task was added or not.</returns>
        public bool add_tasks_from_pous(Guid deviceGuid, Guid applicationGuid, IecTimeInterval iecTimeInterval = null, IEnumerable<ITestPOUTimeInterval> iecTimeIntervals = null)
        {
            try
            {
                // A missing project or an empty device or application GUID returns false before
                // any builder or interpreter is created.
                if (SystemInstances.Engine.Projects.PrimaryProject == null || deviceGuid == Guid.Empty ||
                    applicationGuid == Guid.Empty)
                {
                    return false;
                }

                var projectBuilder = ObjectGuids.Mcs.ProjectBuilder.CreateInstanceSafe<IProjectBuilder>();
                IDeviceObject device =
                    (SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle,
                        deviceGuid).Object as IDeviceObject);
                // The program image type decides which builder call creates the tasks. Types other
                // than CTUP and NXT throw inside the loop.
                var programType = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(device);
                projectBuilder.OpenPrimaryProject();
                // Tasks are attached to the task configuration found below the application.
                var taskObj = applicationGuid.FindObjectIdBelow<ITaskConfigObject>();
                var tasks = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().SupportedTasks(device);
                // Each POU below the application gets a task only if a supported task has a
                // default name equal to the POU's name. For example, a POU named like a task's
                // default name becomes that task's program.
                foreach (var pou in applicationGuid.FindAllObjectsBelow<IPOUObject>())
                {
                    if (pou.MetaObject != null)
                    {
                        bool added = false;
                        foreach (var task in tasks)
                        {
                            if (task.DefaultName == pou.MetaObject.Name)
                            {
                                switch (programType)
                                {
                                    case CTProgramImageType.CTUP:
                                        {
                                            // A per-POU interval with a matching name takes
                                            // precedence over the shared interval passed as
                                            // iecTimeInterval.
                                            var timeInterval = iecTimeIntervals?.FirstOrDefault(i =>
                                                    i.POUName == pou.MetaObject.Name);
                                            if (timeInterval != null)
                                            {
                                                projectBuilder.AddTaskDup(task, timeInterval.TimeInterval, applicationGuid, taskObj, pou.MetaObject.ObjectGuid);
                                            }
                                            else
                                            {
                                                projectBuilder.AddTaskDup(task, iecTimeInterval, applicationGuid, taskObj, pou.MetaObject.ObjectGuid);
                                            }
                                        }
                                        added = true;
                                        break;
                                    case CTProgramImageType.NXT:
                                        {
                                            var timeInterval = iecTimeIntervals?.FirstOrDefault(i =>
                                                    i.POUName == pou.MetaObject.Name);
                                            if (timeInterval != null)
                                            {
                                                projectBuilder.AddTaskNga(task, timeInterval.TimeInterval, applicationGuid, taskObj, pou.MetaObject.ObjectGuid);
                                            }
                                            else
                                            {
                                                projectBuilder.AddTaskNga(task, iecTimeInterval, applicationGuid, taskObj, pou.MetaObject.ObjectGuid);
                                            }
                                        }

                                        added = true;
                                        break;
                                    default:
                                        // The surrounding catch only rethrows, so this exception
                                        // reaches the caller.
                                        throw new NotSupportedException("Device type is not supported");
                                }
                            }
                            // Stops at the first matching task, so each POU gets at most one task.
                            if (added) break;
                        }
                    }
                }
                // Returns true even when no POU matched any task name.
                return true;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public bool move_object(Guid objectId, Guid newParentObjectId)
        {
            try
            {
                // A missing object makes the stub lookup throw or return a stub whose parent is
                // read next. Any exception is reported as false.
                var meta = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.PrimaryProjectHandle, objectId);
                var parentMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.PrimaryProjectHandle, meta.ParentObjectGuid);
                var newParentMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.PrimaryProjectHandle, newParentObjectId);

                // Index -1 is passed to the object manager as the position under the new parent.
                APEnvironment.ObjectMgr.MoveObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectId, newParentObjectId, -1);
                meta = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.PrimaryProjectHandle, objectId);
                parentMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.PrimaryProjectHandle, meta.ParentObjectGuid);
                // Success is checked by reading the stub again and comparing its parent, instead
                // of trusting that MoveObject returned normally.
                return meta.ParentObjectGuid == newParentObjectId;
            }
            catch
            {
                return false;
            }
        }

        public bool move_object_to_root(Guid objectId)
        {
            try
            {
                // Guid.Empty as the new parent puts the object at the top level. Any exception
                // becomes false.
                APEnvironment.ObjectMgr.MoveObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectId, Guid.Empty, -1);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Enable an object.
        /// </summary>
        /// <param name="objectId">Object unique id.</param>
        /// <returns>Success or failure.</returns>
        public bool enable_object(Guid objectId)
        {
            return SetObjectEnabled(objectId, true);
        }

        /// <summary>
        /// Disable and object.
        /// </summary>
        /// <param name="objectId">Object unique id.</param>
        /// <returns>Success or failure.</returns>
        public bool disable_object(Guid objectId)
        {
            return SetObjectEnabled(objectId, false);
        }


        public string get_pou_declaration(Guid objectId)
        {
            // Returns null when the object does not exist or is neither a GVL nor a POU.
            if (SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectId))
            {
                var devObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectId).Object;
                if (ProjectHelper.IsObjectOfType<IGVLObject>(devObject))
                {
                    // Both branches cast the Interface to a text declaration object and return its
                    // whole declaration text.
                    return ((ITextVarDeclObject)((IGVLObject)devObject).Interface).TextDocument.Text;
                }

                if (ProjectHelper.IsObjectOfType<IPOUObject>(devObject))
                {
                    return ((ITextVarDeclObject)((IPOUObject)devObject).Interface).TextDocument.Text;
                }
            }
            return null;
        }

        public bool pou_has_body(Guid objectId)
        {
            // Reports true for any POU object, without looking at its implementation.
            return ProjectHelper.IsObjectOfType<IPOUObject>(objectId);
        }

        public string get_pou_body(Guid objectId)
        {
            if (SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectId))
            {
                var devObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectId).Object;
                if (ProjectHelper.IsObjectOfType<IPOUObject>(devObject))
                {
                    // Assumes the POU has a Structured Text implementation. Another implementation
                    // type fails the cast and throws.
                    return ((ISTImplementationObject)((IPOUObject)devObject).Implementation).TextDocument.Text;
                }
            }
            return null;
        }

        public bool set_pou_body(Guid pouId, string stImplementation)
        {
            bool changed = false;
            if (SystemInstances.ObjectMgr.ExistsObject(APEnvironment.PrimaryProjectHandle, pouId))
            {
                // Opens the POU for modification. The finally block always writes it back, so a
                // failed cast does not leave it checked out.
                var pouMeta = SystemInstances.ObjectMgr.GetObjectToModify(APEnvironment.PrimaryProjectHandle, pouId);
                try
                {
                    var pou = pouMeta?.Object as IPOUObject;
                    if (pou != null)
                    {
                        ((ISTImplementationObject)pou.Implementation).TextDocument.Text = stImplementation;
                        changed = true;
                    }
                }
                finally
                {
                    if (pouMeta != null)
                    {
                        // Passes IsToModify as the change flag, which saves the new body text set
                        // above.
                        SystemInstances.ObjectMgr.SetObject(pouMeta, pouMeta.IsToModify, null);
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Get all programmable devices with their application object.
        /// </summary>
        /// <returns>Programmable devices and their application objects.</returns>
        public IEnumerable<Tuple<string, Guid, Guid>> GetProgDeviceAndAppObjectsInProject()
        {
            // Each entry holds the device name, the device GUID and the GUID of the application
            // found below that device.
            var devicesAndAppsInSampleCode = new List<Tuple<String, Guid, Guid>>();

            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {

                foreach (var progDevice in ProjectHelper.FindAllObjects<IDeviceObject>())
                {
                    var programType = DeviceHelper.DeviceInterpreter.GetCTProgramImageType(progDevice);
                    // Only CTUP and NXT devices are included; other device types are left out of
                    // the list.
                    if (programType == CTProgramImageType.CTUP ||
                        programType == CTProgramImageType.NXT)
                    {
                        devicesAndAppsInSampleCode.Add(
                            new Tuple<string, Guid, Guid>(progDevice.MetaObject.Name, progDevice.MetaObject.ObjectGuid, ProjectHelper.FindObjectIdBelow<IApplicationObject>(progDevice.MetaObject)));
                    }
                }
            }
            return devicesAndAppsInSampleCode;
        }

        /// <summary>
        /// Get the first device by Id.
        /// </summary>
        /// <param name="deviceId">Id of the device we're interested in.</param>
        /// <returns>Object guid.</returns>
        public Guid GetFirstDeviceById(string deviceId)
        {
            // Returns the first device whose identification Id matches exactly, or Guid.Empty if
            // none does.
            var backupDeviceObject =
                ProjectHelper.FindAllObjects<IDeviceObject>().FirstOrDefault((IDeviceObject d) => d.DeviceIdentification.Id == deviceId);
            if (backupDeviceObject != null)
            {
                return backupDeviceObject.MetaObject.ObjectGuid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Get the first device by Id.
        /// </summary>
        /// <param name="deviceId">Id of the device we're interested in.</param>
        /// <returns>Object guid.</returns>
        public string GetFirstDeviceStrById(string deviceId)
        {
            var guid = GetFirstDeviceById(deviceId);
            if (guid != Guid.Empty)
            {
                // Gives the hyphenated lowercase form without braces, for example
                // "3f2504e0-4f89-11d3-9a0c-0305e82c3301".
                return guid.ToString().ToLower().Trim('{').Trim('}');
            }

            // An empty string means no device with that id was found.
            return string.Empty;
        }

        private IecTimeInterval GetTimeInterval(int interval, string timeUnit)
        {
            var iecInterval = new IecTimeInterval();
            // Unit matching ignores case, and a null unit throws. "m" means minutes and "ms"
            // milliseconds; for example, 10 with "MS" sets Milliseconds to 10.
            switch (timeUnit.ToLowerInvariant())
            {
                case "d":
                    iecInterval.Days = interval;
                    break;
                case "h":
                    iecInterval.Hours = interval;
                    break;
                case "us":
                    iecInterval.Microseconds = interval;
                    break;
                case "ms":
                    iecInterval.Milliseconds = interval;
                    break;
                case "m":
                    iecInterval.Minutes = interval;
                    break;
                case "s":
                    iecInterval.Seconds = interval;
                    break;
                default:
                    // Any other unit yields null, which the callers pass on or turn into a null
                    // result.
                    iecInterval = null;
                    break;
            }

            return iecInterval;
        }

        private bool SetObjectEnabled(Guid objectId, bool enabled)
        {
            // Only device objects can be enabled or disabled; any other object returns false
            // without being opened.
            if (SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectId) &&
                ProjectHelper.IsObjectOfType<IDeviceObject>(objectId))
            {
                var device = (SystemInstances.ObjectMgr
                        .GetObjectToModify(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectId).Object
                    as IDeviceObject);
                var dataChanged = false;
                try
                {
                    if (device != null)
                    {
                        // Disable is the inverse of the requested state, so enable_object clears
                        // it and disable_object sets it.
                        device.Disable = !enabled;
                        dataChanged = true;
                        // The return happens inside the try, but the finally block still writes
                        // the device back with the change flag already set to true.
                        return true;
                    }
                }
                finally
                {
                    if (device != null)
                    {
                        // Writes back through the device's own meta object. A false flag releases
                        // the object without recording a change.
                        SystemInstances.ObjectMgr.SetObject(device.MetaObject, dataChanged, null);
                    }
                }
            }
            return false;
        }

        private bool IsValidBaudRate(int intBaudRate)
        {
            // These four rates are the only RTU baud values that add_configuration_device
            // converts.
            return (intBaudRate == 115200 || intBaudRate == 57600 ||
                    intBaudRate == 38400 || intBaudRate == 19200);
        }

        private static int GetSlot(string address)
        {
            // Parse throws on an invalid address, so add_configuration_device fails instead of
            // guessing a slot.
            var parsedAddress = CommsAddress.Parse(address);
            return parsedAddress.OptionAddressAsInteger;
        }


        public bool remove_object(Guid objectId)
        {
            try
            {
                // Removes the object only if it exists. A missing object or any removal error
                // returns false.
                if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.PrimaryProjectHandle, objectId))
                {
                    APEnvironment.ObjectMgr.RemoveObject(APEnvironment.PrimaryProjectHandle, objectId);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        public bool is_primary_project_dirty()
        {
            // Throws when no primary project is open, since the project is dereferenced without a
            // check.
            return APEnvironment.Engine.Projects.PrimaryProject.Dirty;
        }

        public string get_owner_device_name(Guid objectId)
        {
            // Throws when no device exists above the object, because the result is dereferenced
            // directly.
            var device = objectId.FindObjectAbove<IDeviceObject>();
            return device.MetaObject.Name;
        }

        public void download_all()
        {
            List<string> args = new List<string>();
            var applications = ProjectHelper.FindAllObjectIds<IApplicationObject>();
            foreach (var app in applications)
            {
                // Each application is named with its device prefix so the multiple-download
                // command can identify it.
                args.Add(app.GetDevicePrefixedApplicationName());
            }
            // These options follow the application names in the same argument array: no online
            // change, initialise persistent variables, delete old applications, start all
            // applications and keep forced variables.
            args.Add("online-change=never");
            args.Add("init-persistent-vars");
            args.Add("delete-old-apps");
            args.Add("start-all-apps");
            args.Add("do-not-release-forced-variables");
            APEnvironment.CommandManager.ExecuteCommand(CommandGuids.Elrevia.MultipleDownloadCommand, args.ToArray());
        }

        public int getMemoryLocation(Guid deviceObject)
        {
            // Uses the compile context of the device's application to find its compiled POUs.
            var appId = ProjectHelper.FindObjectIdBelow<IApplicationObject>(deviceObject);
            var si = APEnvironment.LanguageModelMgr.GetCompileContext(appId);
            // Looks for a POU named "position", ignoring case, below the compiled application.
            var pou = si.ApplicationGuid.FindAllObjectsBelow<IPOUObject>()?.FirstOrDefault(p => p.MetaObject.Name.ToLower() == "position");
            if (pou != null)
            {
                var pouCompile = si.GetCompiledPOU(pou.MetaObject.ObjectGuid);
                // Returns the memory area of the compiled POU's location. Missing code or location
                // yields -1, just like a missing POU.
                return pouCompile.CompiledCode?.Location?.Area ?? -1;
            }
            return -1;
        }

        public int getMemoryLocation(string deviceObject)
        {
            // Text that is not a GUID returns -1 instead of throwing.
            if (Guid.TryParse(deviceObject, out var id))
            {
                return getMemoryLocation(id);
            }
            return -1;
        }

        public bool DownloadApp(Guid deviceObject, bool start, bool logoutAfterDownload)
        {
            // Returns false when the device has no application below it, or when any step in the
            // try block throws.
            var app = deviceObject.FindObjectBelow<ICTApplication>();
            if (app != null)
            {
                try
                {
                    string[] args = new string[] { app.ApplicationGuid.ToString() };
                    // Logs in to the selected application by its GUID string through the command
                    // manager before the online application is used.
                    APEnvironment.CommandManager.ExecuteCommand(CommandGuids.Elrevia.LoginSelectedApplicationCommand, args);
                    // If the online application is not an IOnlineApplication14, the start, stop
                    // and logout steps are skipped and the method still returns true.
                    var pouApp = APEnvironment.OnlineMgr.GetApplication(app.ApplicationGuid) as IOnlineApplication14;
                    if (pouApp != null)
                    {
                        var opstate = pouApp.OperatingState;
                        if (start)
                        {
                            pouApp.Start();
                        }
                        else
                        {
                            // Without start, the application is stopped and then warm-reset.
                            pouApp.Stop();
                            pouApp.Reset(ResetOption.Warm);
                        }

                        // Logs out only when asked to and still logged in, so a failed login does
                        // not trigger a logout call.
                        if (logoutAfterDownload && pouApp.IsLoggedIn)
                        {
                            pouApp.Logout();
                        }
                    }
                    return true;
                }
                catch
                {

                }
            }
            return false;
        }
    }
}
