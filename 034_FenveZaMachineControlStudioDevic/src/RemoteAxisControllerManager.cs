/*
 * Keeps axis-controller devices (identification type 45004) in step with the axis devices below
 * the same parent in the project tree, and builds the text of a controller's initialisation call.
 * OnAllSystemInstancesAvailable creates the device object factory and subscribes to the object
 * manager's added, modified, removing and removed events. From then on, adding a remote axis (type
 * 45003) under a device with an axis controller connector creates a controller. Removing the last
 * remote or local axis removes that controller, and deleting a controller is cancelled while
 * remote axes remain. Modifying a controller or an axis changes the Disable flags on the other
 * side; the autoEnableUpdating flag stops these changes from re-entering, and each one is reported
 * through ControllerAutoEnableChange.
 */
namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Device;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.Utilities;

    using FenveZa.Elrevia.Plugins;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
    using FenveZa.MachineControlStudio.AutoCode;
    using FenveZa.MachineControlStudio.Common;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.MachineControlStudio.Common.Identifiers;
    using FenveZa.MachineControlStudio.ProjectBuilder;

    [SystemInterface("FenveZa.MachineControlStudio.DeviceSupport.PLCopen.RemoteAxisControllers")]
    [TypeGuid("{E021644A-73E4-411B-AB3C-5F60A18AB452}")]
    internal class RemoteAxisControllerManager : IRemoteAxisControllerManager, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Set in OnAllSystemInstancesAvailable. AddAxisController dereferences it, so the handlers
        /// that add controllers depend on that initialisation having run first.
        /// </summary>
        private IObjectFactory deviceObjectFactory;

        /// <summary>
        /// True while ObjectMgr_ObjectModified is writing Disable flags itself. The modified events
        /// raised by those writes then return early instead of cascading back into the handler.
        /// </summary>
        private bool autoEnableUpdating;

        /// <summary>
        /// Raised through OnControllerAutoEnableChange when this class changes Disable flags on its
        /// own. It carries either the parent GUID and the list of axes just disabled, or the parent
        /// GUID, one controller GUID and the controller's new enabled state.
        /// </summary>
        public event EventHandler<AxisControllerAutoEnableEventArgs> ControllerAutoEnableChange;

        #region IRemoteAxisController Interface

        public bool IsAxisController(IDeviceObject device)
        {
            return this.IsAxisController(device?.DeviceIdentification);
        }

        public bool IsAxisController(IDeviceIdentification ident)
        {
            // A null identification gives false, because the lifted comparison of a null type with
            // 45004 is false.
            return ident?.Type == 45004;
        }

        /// <summary>
        /// Emits "//Name", then "Name.Initialise(", then one tab-indented "VisibleName := Value"
        /// for each host parameter of the controller's child connector, joined by a comma and line
        /// break, and ends with ");". For example, parameters A=1 and B=2 give "Name.Initialise("
        /// followed by "\tA := 1," and "\tB := 2);". The result is an empty string when the
        /// controller or its name is null, when there is no child connector, or when the parameter
        /// set is empty.
        /// </summary>
        public string GenerateInitImplementationBlock(IDeviceObject remoteAxisController)
        {
            var initStatement = new StringBuilder();

            var controllerName = remoteAxisController?.MetaObject.Name;
            if (controllerName != null)
            {
                var connector = remoteAxisController.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child);
                if (connector != null)
                {
                    var parameterList = connector.HostParameterSet as IParameterSet5;

                    var count = parameterList.Count;
                    if (count > 0)
                    {
                        initStatement.AppendLine("//" + controllerName);
                        initStatement.AppendLine(controllerName + ".Initialise(");

                        // Parameters whose numeric identifier lies in the inclusive range
                        // 450040004 to 450040005 are left out of the call. Every other parameter
                        // is written when both its visible name and its value are non-null.
                        const long exceptionMin = 450040004L;
                        const long exceptionMax = 450040005L;
                        var firstWritten = true;

                        for (var i = 0; i < count; i++)
                        {
                            string parameterName = null;
                            string parameterValue = null;

                            // Each identifier must parse as a number under the current UI culture.
                            // A non-numeric identifier throws FormatException, and no block is
                            // returned for that controller.
                            var identId = long.Parse(parameterList[i].Identifier, NumberStyles.Number, CultureInfo.CurrentUICulture);

                            if ((identId < exceptionMin) || (identId > exceptionMax))
                            {
                                parameterName = parameterList[i].VisibleName;
                                parameterValue = parameterList[i].Value;
                            }

                            if ((parameterName != null) && (parameterValue != null))
                            {
                                // Only the first written parameter skips the separator, so the
                                // call has no leading comma even when excluded identifiers come
                                // first.
                                if (!firstWritten)
                                {
                                    initStatement.AppendLine(",");
                                }

                                firstWritten = false;

                                initStatement.Append("\t" + parameterList[i].VisibleName + " := " + parameterList[i].Value);
                            }
                        }

                        // The closing bracket goes on the same line as the last written parameter,
                        // with no trailing comma. If every parameter is skipped, the output is
                        // just the two header lines followed by ");".
                        initStatement.Append(");");
                    }
                }
            }

            return initStatement.ToString();
        }

        /// <summary>
        /// Searches every device below the given object at any depth, not only direct children.
        /// Returns null when none of them has type 45004.
        /// </summary>
        public IDeviceObject GetRemoteAxisController(Guid primaryMonitoredObject)
        {
            // Return first AC in device tree, there should only be one of these anyway.
            return
                primaryMonitoredObject
                    .FindAllObjectsBelow<IDeviceObject>()
                    .FirstOrDefault(d => d.DeviceIdentification.Type == 45004);
        }

        /// <summary>
        /// Check if device has an associated remote axis controller
        /// </summary>
        /// <param name="device">Device to check</param>
        /// <param name="controller">Associated remote axis controller</param>
        /// <param name="enabled">Remote axis controller enabled state</param>
        /// <returns>True if assocated controller found, else false</returns>
        public bool HasAxisController(IDeviceObject device, out IDeviceObject controller, out bool enabled)
        {
            // The device must be non-null, because its object GUID becomes the root of the search
            // in GetRemoteAxisController.
            return this.HasAxisController(device.MetaObject.ObjectGuid, out controller, out enabled);
        }

        /// <summary>
        /// The out values are set to null and false first, so callers can read them even when the
        /// method returns false. Enabled is the inverse of the found controller's Disable flag.
        /// </summary>
        public bool HasAxisController(Guid device, out IDeviceObject controller, out bool enabled)
        {
            controller = null;
            enabled = false;
            var amcConnector = this.GetRemoteAxisController(device);
            if (amcConnector != null)
            {
                controller = amcConnector;
                enabled = !amcConnector.Disable;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether an axis controller can be added to the specified object.
        /// </summary>
        /// <param name="parent">The parent of a node.</param>
        /// <returns>True if a controller can be added.</returns>
        public bool CanAddController(IObject parent)
        {
            // Only explicit connectors can qualify; any other object, including null, returns
            // false.
            if (parent is IExplicitConnector)
            {
                var devices = parent.FindAllObjectsBelow<IDeviceObject>();
                if (devices != null)
                {
                    // A controller is allowed only when no device below the connector is already
                    // an axis controller and at least one device below is a local axis (type
                    // 45000). Remote axes alone therefore do not make room for a controller here.
                    return
                        !devices.Any(d => this.IsAxisController(d)) &&
                        devices.Any(d => this.IsLocalAxis(d));
                }
            }

            return false;
        }
        #endregion

        #region ISystemInstanceRequiresInitialization Members

        /// <summary>
        /// A missing factory throws here at start-up, so AddAxisController never runs with a null
        /// factory.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            this.deviceObjectFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(ObjectGuids.Elrevia.DeviceObjectFactory);
            if (this.deviceObjectFactory == null)
            {
                throw new NullReferenceException("Unable to create a Device Object Factory instance.");
            }

            APEnvironment.ObjectMgr.ObjectAdded += this.ObjectMgr_ObjectAdded;
            APEnvironment.ObjectMgr.ObjectModified += this.ObjectMgr_ObjectModified;
            APEnvironment.ObjectMgr.ObjectRemoving += this.ObjectMgr_ObjectRemoving;
            APEnvironment.ObjectMgr.ObjectRemoved += this.ObjectMgr_ObjectRemoved;
        }
        #endregion

        /// <summary>
        /// Keeps Disable flags consistent in both directions. Disabling a controller disables every
        /// still-enabled remote axis under its parent and reports them together. Changing an axis
        /// disables the controller when no enabled remote or local axis remains under the parent,
        /// and enables it when an enabled remote axis is present.
        /// </summary>
        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (this.autoEnableUpdating)
            {
                return;
            }

            // Objects that cannot be read, or that are not devices, are ignored without touching
            // the re-entry flag.
            if (APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)?.Object is IDeviceObject device)
            {
                this.autoEnableUpdating = true;
                if (this.IsAxisController(device))
                {
                    var axes = device.MetaObject.ParentObjectGuid.FindAllObjectsBelow<IDeviceObject>()?.Where(d => this.IsRemoteAxis(d));
                    // Only a disabled controller with remote axes under its parent triggers this.
                    // Re-enabling a controller does not re-enable its axes.
                    if ((axes != null) && (axes.Count() > 0) && device.Disable)
                    {
                        var enabled = new List<Guid>();

                        foreach (var axis in axes)
                        {
                            if (!axis.Disable)
                            {
                                axis.Disable = true;
                                enabled.Add(axis.MetaObject.ObjectGuid);
                            }
                        }

                        // Raised even when the list is empty, which happens when all remote axes
                        // were already disabled.
                        this.OnControllerAutoEnableChange(new AxisControllerAutoEnableEventArgs(device.MetaObject.ParentObjectGuid, enabled, false));
                    }
                }
                else if (this.IsRemoteOrLocalAxis(device))
                {
                    // Counts enabled remote and local axes under the parent, including the axis
                    // that was just modified if it is still enabled.
                    var axes = device.MetaObject.ParentObjectGuid.FindAllObjectsBelow<IDeviceObject>()?.Where(d => this.IsRemoteOrLocalAxis(d) && (!d.Disable));

                    if ((axes == null) || (!axes.Any()))
                    {
                        this.EnableController(device.MetaObject.ParentObjectGuid, false);
                    }

                    // An enabled local axis on its own leaves the controller as it is. Example:
                    // one enabled local axis and no enabled remote axis means neither branch runs;
                    // one enabled remote axis enables the controller; no enabled axes disables it.
                    if (axes?.Any(a => this.IsRemoteAxis(a)) ?? false)
                    {
                        this.EnableController(device.MetaObject.ParentObjectGuid, true);
                    }
                }

                // Cleared only after both branches have run, so modified events raised by the
                // Disable writes above are ignored.
                this.autoEnableUpdating = false;
            }
        }

        /// <summary>
        /// Writes only when a controller exists under the parent and its current state differs from
        /// the requested one. The event is therefore raised at most once for each actual change.
        /// </summary>
        private void EnableController(Guid controllerParent, bool enable)
        {
            if (this.HasAxisController(controllerParent, out var exisitingController, out var enabled) && (enabled != enable))
            {
                exisitingController.Disable = !enable;

                this.OnControllerAutoEnableChange(
                    new AxisControllerAutoEnableEventArgs(
                        controllerParent,
                        exisitingController.MetaObject.ObjectGuid,
                        enable));
            }
        }

        /// <summary>
        /// Cancels deleting a controller while its nearest parent device still has remote axes
        /// (type 45003) below it. The exception is when that parent is itself among the nodes being
        /// deleted by the running delete command, so a parent and its controller can be removed
        /// together.
        /// </summary>
        private void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            var device = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)?.Object as IDeviceObject;

            if ((device != null) && this.IsAxisController(device))
            {
                if (device.FindObjectAbove<IDeviceObject>() is IDeviceObject controllerParent)
                {
                    var axes =
                        controllerParent
                            .FindAllObjectsBelow<IDeviceObject>()
                            .Where(d => d.DeviceIdentification.Type == 45003);

                    if (axes.Any() && (!this.MCiDeleting(controllerParent.MetaObject.ObjectGuid)))
                    {
                        e.Cancel(new Exception("Axis Controller cannot be deleted while any remote axis are present"));
                    }
                }
            }
        }

        /// <summary>
        /// Removes the controller after the last remote or local axis under the parent device is
        /// gone. It skips this when that parent is part of an ongoing delete of the selection. Here
        /// parentGuid holds the device found above the removed object's parent.
        /// </summary>
        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            var device = e.MetaObject.Object as IDeviceObject;

            if ((device != null) && this.IsRemoteOrLocalAxis(device))
            {
                var parentGuid = e.MetaObject.ParentObjectGuid.FindObjectAbove<IDeviceObject>();
                IDeviceObject controller = null;

                if (parentGuid != null &&
                    this.HasAxisController(parentGuid, out controller, out var enabled) &&
                    (!this.MCiDeleting(parentGuid.MetaObject.ObjectGuid)) &&
                    (!parentGuid.FindAllObjectsBelow<IDeviceObject>().Any(d => this.IsRemoteOrLocalAxis(d))))
                {
                    this.RemoveAxisController(controller);
                }
            }
        }

        /// <summary>
        /// A newly added controller is moved to the first child position and given its first
        /// available controller identifier. Adding a remote axis under a device that has an axis
        /// controller connector but no controller creates a controller; adding a local axis does
        /// not.
        /// </summary>
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            if (APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)?.Object is IDeviceObject device)
            {
                if (this.IsAxisController(device))
                {
                    this.CheckAxisControllerIndex(device);
                    this.InitRemoteAxisController(device);
                }
                else
                {
                    var controllerParent = device.FindObjectAbove<IDeviceObject>();

                    if (
                        DeviceHelper.HasAxisControllerConnector(controllerParent?.Connectors) &&
                        (!this.HasAxisController(controllerParent, out var exisitingController, out var enabled)) &&
                        this.IsRemoteAxis(device))
                    {
                        this.AddAxisController(controllerParent);
                    }
                }
            }
        }

        /// <summary>
        /// True only while the delete-selected command is executing and the given GUID matches one
        /// of the selected device nodes.
        /// </summary>
        private bool MCiDeleting(Guid mciId)
        {
            var result = false;
            if (APEnvironment.OperationManager.ExecutingCommands.Contains(CommandGuids.Elrevia.DeleteSelectedCommand))
            {
                var objects = UserInterfaceHelper.GetSelectedNodeObjects<IDeviceObject>();

                result = objects?.Any(d => d == mciId) ?? false;
            }

            return result;
        }

        /// <summary>
        /// Creates the controller under the parent's axis pool connector, using the name from
        /// GenerateControllerName, and returns the new object's GUID. It returns Guid.Empty when
        /// there is no such connector, when the entry factory or description is unavailable, or
        /// when the created object is not a device.
        /// </summary>
        private Guid AddAxisController(IDeviceObject parentDevice)
        {
            var megaAxisPullConnector = this.GetAxisPoolConnector(parentDevice);

            if (megaAxisPullConnector != null)
            {
                var factory = CoreHelper.CreateInstanceSafe<IDeviceDescriptionEntryFactory>(ObjectGuids.Mcs.DeviceDescriptionEntryFactory);

                IDeviceDescriptionEntry data =
                    factory?.CreateDeviceDescriptionEntry(
                        45004,
                        "1060 0001",
                        this.GenerateControllerName());

                if (data?.DeviceDescription?.DeviceIdentification is IDeviceIdentification deviceIdentification)
                {
                    if (this.deviceObjectFactory.Create(deviceIdentification.Type.ToString(), deviceIdentification.Id, deviceIdentification.Version) is IDeviceObject deviceObject)
                    {
                        return
                            APEnvironment.ObjectMgr.AddObject(
                                megaAxisPullConnector.MetaObject.ProjectHandle,
                                megaAxisPullConnector.MetaObject.ObjectGuid,
                                Guid.NewGuid(),
                                deviceObject,
                                data.InstanceName,
                                0);
                    }
                }
            }

            return Guid.Empty;
        }

        private void RemoveAxisController(IDeviceObject axisController)
        {
            APEnvironment.ObjectMgr.RemoveObject(axisController.MetaObject.ProjectHandle, axisController.MetaObject.ObjectGuid);
        }

        private bool IsRemoteAxis(IDeviceObject device)
        {
            return device.DeviceIdentification.Type == 45003;
        }

        private bool IsLocalAxis(IDeviceObject device)
        {
            return device.DeviceIdentification.Type == 45000;
        }

        private bool IsRemoteOrLocalAxis(IDeviceObject device)
        {
            return this.IsRemoteAxis(device) || this.IsLocalAxis(device);
        }

        private IExplicitConnector GetAxisPoolConnector(IDeviceObject pDevice)
        {
            // A null device searches below Guid.Empty. A null search result gives null rather than
            // an exception.
            var removeAxisConnectors = ((pDevice?.MetaObject.ObjectGuid) ?? Guid.Empty).FindAllObjectsBelow<IExplicitConnector>();

            if (removeAxisConnectors == null)
            {
                return null;
            }

            return
                removeAxisConnectors
                    .FirstOrDefault(
                        connector =>
                            (connector.Interface == ConnectorIdentifiers.PLCopen_AxisPool));
        }

        /// <summary>
        /// Names are checked against every axis controller in the project, not only those under one
        /// parent. With Axis_Controller and Axis_Controller_1 already taken, the loop rejects _1
        /// and returns Axis_Controller_2.
        /// </summary>
        private string GenerateControllerName()
        {
            //Get all axis controllers in the project
            var controllers =
                ProjectHelper.FindAllObjects<IDeviceObject>()
                    .Where(d => d.DeviceIdentification.Type == 45004
                );

            var baseName = "Axis_Controller";
            if (!controllers.Any(c => c.MetaObject.Name == baseName))
            {
                return baseName;
            }

            // Get unique controller name.
            var startIndex = 1;
            var controllerName = string.Empty;
            while (controllerName == string.Empty)
            {
                string newName = string.Format("{0}_{1}", baseName, startIndex);
                if (!controllers.Any(c => c.MetaObject.Name == newName
                ))
                {
                    controllerName = newName;
                }

                startIndex++;
            }

            return controllerName;
        }

        /// <summary>
        /// Moves the controller to index 0 among its parent's sub-objects if it is not already
        /// first. A failed move is ignored, so the added controller stays where it is.
        /// </summary>
        private void CheckAxisControllerIndex(IDeviceObject device)
        {
            var parent = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, device.MetaObject.ParentObjectGuid);
            if (parent != null)
            {
                if (parent.SubObjectGuids.FirstOrDefault() != device.MetaObject.ObjectGuid)
                {
                    try
                    {
                        APEnvironment.ObjectMgr.MoveObject(parent.ProjectHandle, device.MetaObject.ObjectGuid, parent.ObjectGuid, 0);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Opens the controller for modification and stores the first identifier from
        /// GetAvailableControllerIDs in parameter 450040000, or "0" when there is none. The finally
        /// block writes the object back even when setting the value throws.
        /// </summary>
        private void InitRemoteAxisController(IDeviceObject controller)
        {
            IMetaObject metaObject = null;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(controller.MetaObject);
                if (metaObject?.Object is IDeviceObject device)
                {
                    var connector = device.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child);
                    if (connector != null)
                    {
                        var paramSet = connector.HostParameterSet as IParameterSet5;
                        var allIds = HelperMethods.GetAvailableControllerIDs(connector, true);
                        HelperMethods.SetParameterStringValue(paramSet, 450040000L, allIds.FirstOrDefault() ?? "0");
                    }
                }
            }
            finally
            {
                if (metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, metaObject.IsToModify, null);
                }
            }
        }

        private void OnControllerAutoEnableChange(AxisControllerAutoEnableEventArgs e)
        {
            // With no subscribers, the null-conditional invoke does nothing.
            this.ControllerAutoEnableChange?.Invoke(this, e);
        }
    }
}
