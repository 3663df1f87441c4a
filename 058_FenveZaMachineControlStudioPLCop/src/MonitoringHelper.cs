/*
 * Static helpers for the PLCopen axis monitor: they classify project devices by their
 * identification type code, list the controller and axes under a parent device in menu order, and
 * turn raw status and error codes from the target into monitor states and text. Device discovery
 * runs from IsMonitorableObject through IsMonitorableDeviceObject to GetMonitorableSubDevices.
 * GetRemoteAxisMenuNumber reuses that same list, so menu numbers follow its order.
 * GetPLCopenStatus merges a controller code and an axis code into one status and detail string.
 * GetUpdatesRequired and NameUpdateRequired compare two snapshots of a monitored device to decide
 * how much of its display must be refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

using FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.ParameterIds;
using FenveZa.ElreVia.Comms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor
{
    /// <summary>
    /// Class to store details of an MCi or axis device
    /// including the project device GUID and type
    /// </summary>
    internal class MonitorableProjectDevice
    {
        internal string DeviceName { get; private set; }        //eg M600  760x (BW19 )
        internal string MCiControllerName { get; private set; } //eg M600 760x
        /// <summary>
        /// Built in the constructor: when a controller name is given this is "controller (device)",
        /// otherwise it is the device name alone.
        /// </summary>
        internal string DisplayName { get; private set; }       //Includes MCi name and controller ID
        internal Guid DeviceId { get; private set; }
        internal MonitoredPLCopenDeviceType DeviceType { get; private set; }

        /// <summary>
        /// mciControllerName is optional. A null, empty or whitespace value leaves
        /// MCiControllerName null and makes DisplayName equal to name.
        /// </summary>
        internal MonitorableProjectDevice(string name, Guid id, MonitoredPLCopenDeviceType deviceType, string mciControllerName = null)
        {
            DeviceName = name;
            DeviceId = id;
            DeviceType = deviceType;

            if (!string.IsNullOrWhiteSpace(mciControllerName))
            {
                MCiControllerName = mciControllerName;
                // Example: name "Axis1" with controller name "Ctrl" gives "Ctrl (Axis1)".
                DisplayName = MCiControllerName + " (" + DeviceName + ")";
            }
            else
                DisplayName = DeviceName;
        }
        /// <summary>
        /// Returns the display label so list and combo controls show it directly.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

    }

    public static class MonitoringHelper
    {
        #region .Fields.

        #region protected
        /// <summary>
        /// Menu numbers are fixed at 60 for the controller and 61 for the local axis. Remote axes
        /// count upward from 62 in the order given by GetRemoteAxisMenuNumber.
        /// </summary>
        /// <summary>Whether the device is an MCi whose version is above 1.6 (see DeviceHelper).</summary>
        public static bool IsMciGreaterThan1Point6(this IDeviceObject device) => DeviceHelper.IsMciGreaterThan1Point6(device);

        /// <summary>
        /// Same check as the IDeviceObject overload, for callers that hold only the identification.
        /// </summary>
        public static bool IsMciGreaterThan1Point6(this IDeviceIdentification deviceId) => DeviceHelper.IsMciGreaterThan1Point6(deviceId);

        /// <summary>The value of the device's host parameter (its first connector's), as text; null: the device has none.</summary>
        public static string GetHostParameterValue(IDeviceObject device, long parameterId)
        {
            // Takes the host parameter set of the first connector only. The null-conditional chain
            // yields null for a null device or a device with no connectors.
            IParameterSet parameters = device?.Connectors.Cast<IConnector>().FirstOrDefault()?.HostParameterSet;
            // Returns null both when no parameter set exists and when the set lacks parameterId,
            // so callers can't tell those two cases apart.
            return parameters != null && parameters.Contains(parameterId) ? parameters.GetParameter(parameterId).Value : null;
        }

        /// <summary>
        /// These three values are public static fields, not constants. GetRemoteAxisMenuNumber adds
        /// its running offset to StartRemoteAxisMenuNo.
        /// </summary>
        public static int AxisControllerMenuNumber = 60;
        public static int LocalAxisMenuNumber = 61;
        public static int StartRemoteAxisMenuNo = 62;
        /// <summary>
        /// The scope names are plain display strings; nothing in this class compares against them.
        /// </summary>
        public static string SpeedScope = "Speed";
        public static string PositionScope = "Position";
        public static string PercentageLoadScope = "Percentage Load";

        #region Non-API Motion Parameter Constants
        public static int ParamNoComms = 1001; //Serial or Ethernet
        public static int ParamNoMonitor = 1002;  //Yes or No
        public static int ParamNoRunningApp = 1003;  //Display machine control application name
        #endregion
        #endregion
        #region private

        /// <summary>
        /// Saving is required for these file menu commands.
        /// </summary>
        public static Guid[] SaveRequiredCommands = new Guid[]
        {
            CommandGuids.Elrevia.FileCloseCommand,
            CommandGuids.Elrevia.FileNewCommand,
            CommandGuids.Elrevia.FileOpenCommand,
            CommandGuids.Elrevia.FileRecentOpenCommand,
            CommandGuids.Elrevia.FileSaveCommand,
            CommandGuids.Elrevia.FileSaveAsCommand
        };

        private const int plcOpenMotionBits = 8;
        #endregion
        #endregion

        #region .Properties.

        #region public
        /// <summary>
        /// Each read builds a new PLCopenParameter with the arguments 1 and 3, so callers never
        /// share an instance.
        /// </summary>
        public static IPLCopenParameter AppStatusParam
        {
            get
            {
                return new PLCopenParameter(1, 3);
            }
        }

        /// <summary>
        /// Each read allocates a new array of the keys of the matching ParamIDs table, in that
        /// table's enumeration order. The four properties below follow the same pattern with their
        /// own tables.
        /// </summary>
        public static int[] ControllerBasicParams
        {
            get
            {

                return ParamIDs.Controller.Keys.ToArray();
            }
        }

        public static int[] LocalAxisDetailParams
        {
            get
            {
                return ParamIDs.LocalAxis.Keys.ToArray();
            }
        }

        public static int[] AxisBasicParams
        {
            get
            {
                return ParamIDs.BasicAxis.Keys.ToArray();
            }
        }

        public static int[] RemoteAxisDetailParams
        {
            get
            {
                return ParamIDs.RemoteAxis.Keys.ToArray();
            }
        }

        public static int[] AxisTripParams
        {
            get
            {
                return ParamIDs.AxisTrip.Keys.ToArray();
            }
        }
        #endregion
        #endregion

        #region .Public Methods.
        /// <summary>
        /// Determine if the supplied device is an axis
        /// </summary>
        public static bool IsRemoteAxisDevice(IDeviceIdentification dIdent)
        {
            // A null identification counts as not a remote axis rather than throwing.
            if (dIdent == null)
                return false;

            // Remote, local and controller devices are told apart only by these fixed
            // identification type codes.
            return dIdent.Type == 45003;
        }

        /// <summary>
        /// Determine if the supplied device is an axis
        /// </summary>
        public static bool IsLocalAxisDevice(IDeviceIdentification dIdent)
        {
            // Unlike IsRemoteAxisDevice, this dereferences dIdent without a null check.
            return dIdent.Type == 45000;
        }

        /// <summary>
        /// Determine if the supplied device is an axis controller
        /// </summary>
        public static bool IsAxisController(IDeviceIdentification dIdent)
        {
            return dIdent.Type == 45004;
        }

        /// <summary>
        /// Check if this device can be monitored by the Axis Monitor
        /// </summary>
        public static bool IsMonitorableAxisDevice(IDeviceIdentification dIdent)
        {
            // Controllers are excluded here. Use IsMonitorableDeviceOrController to include them.
            return IsRemoteAxisDevice(dIdent) || IsLocalAxisDevice(dIdent);
        }

        /// <summary>
        /// Check if this device can be monitored by the Axis Monitor
        /// </summary>
        public static bool IsMonitorableAxisDeviceOrController(IDeviceIdentification dIdent)
        {
            return IsMonitorableAxisDevice(dIdent) || IsAxisController(dIdent);
        }

        /// <summary>
        /// Only objects whose payload is an IDeviceObject can qualify. Any other object kind
        /// returns false.
        /// </summary>
        public static bool IsMonitorableObject(IMetaObject obj)
        {
            if (obj.Object is IDeviceObject device)
                return IsMonitorableDeviceObject(device);

            return false;
        }
        /// <summary>
        /// monitorableDevice is set whenever the object reads as a device, even when the method
        /// then returns false. It stays null when the object isn't a device or can't be read.
        /// </summary>
        public static bool IsMonitorableObject(Guid objId, int pHandle, out IDeviceObject monitorableDevice)
        {
            monitorableDevice = null;
            // Checks the object type before reading the object through the object manager, so
            // non-device objects are never loaded.
            if (ProjectHelper.IsObjectOfType<IDeviceObject>(objId))
            {
                if (APEnvironment.ObjectMgr?.GetObjectToRead(pHandle, objId)?.Object is IDeviceObject device)
                {
                    monitorableDevice = device;
                    return IsMonitorableDeviceObject(device);
                }
            }
            return false;
        }
        /// <summary>
        /// A device qualifies if it is itself an axis or controller, or if it passes the version
        /// check and has at least one axis somewhere beneath it. A controller alone beneath it is
        /// not enough.
        /// </summary>
        private static bool IsMonitorableDeviceObject(IDeviceObject device)
        {
            if (IsMonitorableAxisDeviceOrController(device.DeviceIdentification))
                return true;

            if (!DeviceHelper.IsMciGreaterThan1Point6(device))
                return false;

            return ProjectHelper.FindAllObjectsBelow<IDeviceObject>(device).Any(d =>
            {
                return IsMonitorableAxisDevice(d.DeviceIdentification);
            });
        }

        /// <summary>
        /// Returns null for a null device or one that fails the version check. Otherwise it opens
        /// an online service only long enough to fetch the value manager.
        /// </summary>
        public static IParameterValueManager GetDeviceParameterValueManager(IDeviceObject device)
        {
            if (device == null || !DeviceHelper.IsMciGreaterThan1Point6(device))
                return null;

            IParameterValueManager valueMgr = null;

            // GetNgaOnlineService throws rather than returning null when Connect fails, so that
            // failure reaches the caller as an exception.
            if (GetNgaOnlineService(device) is INgaOnlineService service)
            {
                valueMgr = service.GetParameterValueManager();

                // The connection is closed right after the manager is obtained. Disconnect is only
                // reached when the service was created.
                service.Disconnect();
            }
            return valueMgr;

        }

        private static INgaOnlineService GetNgaOnlineService(IDeviceObject ngaDevice)
        {
            // A fresh service instance is created on every call through the component manager.
            // Nothing caches or reuses it.
            var ngaService = ComponentManager.Singleton.CreateInstance<INgaOnlineService>(ObjectGuids.Mcs.NgaOnlineService);

            // Connects using the device's communication address.
            if (!ngaService.Connect(ngaDevice.CommunicationSettings.Address))
                throw new System.InvalidOperationException("PLCopen Axis Monitor cannot obtain a NGA service");
            else
                return ngaService;
        }

        /// <summary>
        /// Get the axis devices beneath the supplied device - if not an axis
        /// </summary>
        public static List<IDeviceObject> GetMonitorableSubDevices(IDeviceObject mci, bool includeMCi, bool autocodeAxisOrder = false)
        {
            // The result order is: the parent device (when includeMCi is set), then one
            // controller, then the enabled axes. If no enabled controller exists below mci, the
            // list is returned empty.
            var monitorableDevices = new List<IDeviceObject>();

            //find MCi axes
            IEnumerable<IDeviceObject> allMciSubDevices = ProjectHelper.FindAllObjectsBelow<IDeviceObject>(mci).Where(d =>
            {
                return IsMonitorableAxisDeviceOrController(d.DeviceIdentification);
            });

            if (allMciSubDevices == null)
                return monitorableDevices;

            //must have an axis controller
            if (allMciSubDevices.Any(d =>
            {
                return IsAxisController(d.DeviceIdentification) && !d.Disable;
            }))
            {
                if (includeMCi)
                    monitorableDevices.Add(mci);

                var axisController = allMciSubDevices.FirstOrDefault(d => { return IsAxisController(d.DeviceIdentification); });
                if (axisController != null)
                    monitorableDevices.Add(axisController);

                IEnumerable<IDeviceObject> mciAxes = allMciSubDevices.Where(d =>
                {
                    // Only enabled devices that aren't controllers are kept, which leaves remote
                    // and local axes.
                    return !IsAxisController(d.DeviceIdentification) && !d.Disable;
                });
                // OrderByDescending on a boolean puts remote axes (true) before local ones. The
                // sort is stable, so project order is kept within each group.
                if (autocodeAxisOrder)
                    mciAxes = mciAxes?.OrderByDescending(a => IsRemoteAxisDevice(a.DeviceIdentification));

                foreach (var axis in mciAxes)
                {
                    monitorableDevices.Add(axis);
                }
            }

            return monitorableDevices;
        }

        /// <summary>
        /// Get the remote axis menu number relative to the parent MCi
        /// </summary>
        public static int GetRemoteAxisMenuNumber(IDeviceObject mci, Guid remoteAxisId)
        {
            // Starts at -1 because index 0 of the list is always the controller. For example, with
            // the list [controller, remoteA, remoteB, local], remoteA gets 62 + 0 = 62 and remoteB
            // gets 63.
            int menuNo = -1;
            // Uses the same remote-first ordering as the autocode path, so numbering counts remote
            // axes before any local axis.
            var axisDevices = GetMonitorableSubDevices(mci, false, true);
            if (axisDevices.Any(d =>
            {
                return IsRemoteAxisDevice(d.DeviceIdentification);
            }))
            {
                foreach (IDeviceObject axis in axisDevices)
                {
                    if (axis.MetaObject.ObjectGuid == remoteAxisId)
                    {
                        return StartRemoteAxisMenuNo + menuNo;
                    }
                    menuNo++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Chooses between the controller and axis code tables. The two tables map the same number
        /// differently; for example, 3 is Info for a controller but Uninitialized for an axis.
        /// </summary>
        public static PLCopenMonitorStatus GetDeviceStatus(int statusValue, bool controller = false)
        {
            if (!controller)
            {
                return GetAxisState(statusValue);
            }
            else
            {
                return GetControllerState(statusValue);
            }
        }

        /// <summary>
        /// Returns the state with a detail string. The detail is empty unless the controller is
        /// control-enabled.
        /// </summary>
        public static Tuple<PLCopenMonitorStatus, string> GetPLCopenStatus(int statusValue, int controllerValue, bool incMotionStat = true)
        {
            PLCopenMonitorStatus status;
            string detail = "";

            // The axis motion value is ignored unless the controller is enabled. A controller in
            // its error state gives Error, and every other non-enabled code gives Uninitialized.
            if (controllerValue != (int)AxisApiConstants.ControllerState.ControlEnabled)
            {
                status = (controllerValue == (int)AxisApiConstants.ControllerState.InErrorState) ? PLCopenMonitorStatus.Error : PLCopenMonitorStatus.Uninitialized;
            }
            else
            { //motion status
                // Values outside the Disabled..SynchronizedMotion range become Undefined. That
                // yields status Undefined and an empty detail, because the text lookup's default
                // returns "".
                PLCopenMotionStatus motion = (statusValue >= (int)PLCopenMotionStatus.Disabled && statusValue <= (int)PLCopenMotionStatus.SynchronizedMotion) ? (PLCopenMotionStatus)statusValue : PLCopenMotionStatus.Undefined;

                // Stopping and ErrorStop are both reported as Error. Every other known motion
                // state is Info.
                if (motion == PLCopenMotionStatus.Stopping || motion == PLCopenMotionStatus.ErrorStop)
                    status = PLCopenMonitorStatus.Error;
                else if (motion == PLCopenMotionStatus.Undefined)
                    status = PLCopenMonitorStatus.Undefined;
                else
                    status = PLCopenMonitorStatus.Info;
                detail = GetPLCopenMotionStatus(motion);
            }

            return new Tuple<PLCopenMonitorStatus, string>(status, detail);
        }

        /// <summary>
        /// -1 maps to Error, 0 to 2 to Uninitialized, 3 to Info, and any other value to Undefined.
        /// </summary>
        public static PLCopenMonitorStatus GetControllerState(int stateValue)
        {
            switch (stateValue)
            {
                case -1: return PLCopenMonitorStatus.Error;
                case 0:
                case 1:
                case 2: return PLCopenMonitorStatus.Uninitialized;
                case 3: return PLCopenMonitorStatus.Info;
                default: return PLCopenMonitorStatus.Undefined;
            }
        }

        /// <summary>
        /// -1 and 7 map to Error, 0 to 6 and 9 to Uninitialized, 8 to Info, and everything else to
        /// Undefined.
        /// </summary>
        public static PLCopenMonitorStatus GetAxisState(int stateValue)
        {
            switch (stateValue)
            {
                case -1:
                case 7: return PLCopenMonitorStatus.Error;
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 9: return PLCopenMonitorStatus.Uninitialized;
                case 8: return PLCopenMonitorStatus.Info;
                default: return PLCopenMonitorStatus.Undefined;
            }
        }

        /// <summary>
        /// Codes 0 to 10 have fixed texts. Any other code from 256 to 512 inclusive reads "Cyclic
        /// setup error" (for example 300), and everything else, negatives included, reads
        /// "Unspecified error".
        /// </summary>
        public static string GetControllerErrorDetail(int id)
        {

            switch (id)
            {
                case 0:
                    return "Controller is operational";
                case 1:
                    return "More than 1 controller initialised for this MCi";
                case 2:
                    return "Controller task called before controller initialised";
                case 3:
                    return "Invalid controller ID - must be between 1 and 10 inclusive";
                case 4:
                    return "Controller network delay too low (less than 500us)";
                case 5:
                    return "Controller network delay too high (over 30,000us)";
                case 6:
                    return "Required position task is missing";
                case 7:
                    return "Configured event task is missing";
                case 8:
                    return "VLAN not enabled on controller";
                case 9:
                    return "Sync Master functionality disabled on controller";
                case 10:
                    return "Network delay not divisible by the position task rate";
                default:
                    // Reached only for ids without a case, so 256 to 512 is checked after the
                    // fixed codes.
                    if (id >= 256 && id <= 512)
                        return "Cyclic setup error";
                    return "Unspecified error";
            }
        }

        /// <summary>
        /// Code 0 means healthy, 256 to 273 have fixed texts, 1 to 255 are shown as trip numbers,
        /// and all other codes are unspecified.
        /// </summary>
        public static string GetDeviceErrorDetail(int id)
        {
            switch (id)
            {
                case 0:
                    return "Drive healthy and operational";
                case 256:
                    return "Setup failed due to connection interuption while configuring axis";
                case 257:
                case 258:
                    // Both codes share one message and differ only in which missing parameter is
                    // named.
                    string param = (id == 257) ? "Pr10.040 - drive status word" : "Pr10.020 - drive trip code";
                    return "Parameter missing from status link (" + param + ")";
                case 259:
                    return "Device type mis-match - discrepency between online device and target device ID";
                case 260:
                    return "Option module mis-match - discrepency between online option module and target option ID";
                case 261:
                    return "Firmware version does not meet the minimum required";
                case 262:
                    return "Listing existing cyclic links has timed out";
                case 263:
                    return "Deleting existing cyclic links received an unexpected status";
                case 264:
                    return "Deleting existing cyclic links failed";
                case 265:
                    return "Setting up control cyclic link failed";
                case 266:
                    return "Setting up status cyclic link failed";
                case 267:
                    return "VLAN is not enabled";
                case 268:
                    return "Device is not sync slave only";
                case 269:
                    return "Failed to read device attribute over ECMP";
                case 270:
                    return "Failed to write device attribute over ECMP";
                case 271:
                    return "Device lost connection while running";
                case 272:
                    return "Network synchronisation lost while running";
                case 273:
                    return "VLAN ID was not set to the expected value during start-up";
                default:
                    // A drive trip code is shown as its number; for example, 42 gives "Trip (42)".
                    if (id >= 1 && id <= 255)
                        return string.Format("Trip ({0})", id);

                    return "Unspecified error";
            }
        }

        /// <summary>
        /// Searches ancestors only, never ctrl itself, recursing up the Parent chain. Returns the
        /// nearest ancestor of type T, or null when ctrl is null or no ancestor matches.
        /// </summary>
        public static Control FindParentControlOfType<T>(Control ctrl)
        {
            if (ctrl == null || ctrl.Parent == null)
                return null;
            else if (ctrl.Parent is T)
                return ctrl.Parent;
            return FindParentControlOfType<T>(ctrl.Parent);
        }

        /// <summary>
        /// When the two ids match, deviceId and newName are filled even if the method then returns
        /// false. When they differ, both outputs keep Guid.Empty and string.Empty.
        /// </summary>
        public static bool NameUpdateRequired(IMonitoredPLCopenDevice existingDevice, IMonitoredPLCopenDevice updateDevice, out Guid deviceId, out string newName)
        {
            deviceId = Guid.Empty;
            newName = string.Empty;
            // The null-conditional comparison also treats a null device as matching another null
            // device's id, and then the next line dereferences it.
            if (existingDevice?.DeviceId == updateDevice?.DeviceId)
            {
                deviceId = existingDevice.DeviceId;
                newName = updateDevice.DeviceName;
                // True only when the ids match and the names differ.
                return existingDevice.DeviceName != updateDevice.DeviceName;
            }
            return false;
        }

        /// <summary>
        /// Returns null if either device is null. Otherwise it returns a list whose empty state
        /// means no refresh is needed.
        /// </summary>
        public static IEnumerable<MonitoringUpdate> GetUpdatesRequired(IMonitoredPLCopenDevice existingDevice, IMonitoredPLCopenDevice updateDevice, out Guid deviceId)
        {
            var updatesRequired = new List<MonitoringUpdate>();

            deviceId = Guid.Empty;
            if (existingDevice != null && updateDevice != null)
            {
                // Different ids force a Full update at once, and deviceId stays Guid.Empty.
                if (existingDevice.DeviceId == updateDevice.DeviceId)
                    deviceId = existingDevice.DeviceId;
                else
                {
                    updatesRequired.Add(MonitoringUpdate.Full);
                    return updatesRequired;
                }

                // A changed menu number means a Full update, and then the name, decimal places and
                // units aren't compared at all. Otherwise each differing field adds its own
                // narrower update, so several can appear together.
                if (existingDevice.MenuNumber != updateDevice.MenuNumber)
                    updatesRequired.Add(MonitoringUpdate.Full);
                else
                {
                    if (existingDevice.DeviceName != updateDevice.DeviceName)
                        updatesRequired.Add(MonitoringUpdate.Name);
                    if (existingDevice.UserValues.DecimalPlaces != updateDevice.UserValues.DecimalPlaces)
                        updatesRequired.Add(MonitoringUpdate.DecimalPlaces);
                    if (existingDevice.UserValues.UserUnits != updateDevice.UserValues.UserUnits)
                        updatesRequired.Add(MonitoringUpdate.UserUnits);
                }
            }
            else
                return null;

            return updatesRequired;
        }
        #endregion

        #region .Private Methods.

        /// <summary>
        /// Maps each known motion state to display text. Undefined and any other value give an
        /// empty string, which GetPLCopenStatus passes on as the detail.
        /// </summary>
        private static string GetPLCopenMotionStatus(PLCopenMotionStatus motion)
        {
            switch (motion)
            {
                case PLCopenMotionStatus.Disabled: return "Drive Disabled";
                case PLCopenMotionStatus.ContinuousMotion: return "Continuous Motion";
                case PLCopenMotionStatus.DiscreteMotion: return "Discrete Motion";
                case PLCopenMotionStatus.ErrorStop: return "Error Stop";
                case PLCopenMotionStatus.Homing: return "Homing";
                case PLCopenMotionStatus.Standstill: return "Standstill";
                case PLCopenMotionStatus.Stopping: return "Stopping";
                case PLCopenMotionStatus.SynchronizedMotion: return "Sync Motion";
                default: return "";
            }
        }
        #endregion
    }
}
