using System;
using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitoring
{
    #region Monitoring Control definitions

    /// <summary>
    /// Enum defining the type of communications state of monitoring
    /// </summary>
    public enum PLCopenMonitorStatus
    {
        /// <summary>
        /// Monitoring is running correctly with no errors
        /// </summary>
        OK,
        /// <summary>
        /// Monitoring is running but currently in progress with a setup or reset operation
        /// </summary>
        INPROGRESS,
        /// <summary>
        /// There is an error in the monitoring
        /// </summary>
        ERROR,
        /// <summary>
        /// There is a PLCopen monitoring error
        /// </summary>
        PLCOPENERROR,
        /// <summary>
        /// Monitoring is not running due to an issue communicating with the device
        /// </summary>
        NOCOMMS,
        /// <summary>
        /// There is no communications attempted as the device is unmonitored (i.e. not the axis currently selected/shown)
        /// </summary>
        UNMONITORED,
        /// <summary>
        /// Monitoring is not running due to there having been no running application on the device from for instance
        /// a Disconnect
        /// </summary>
        NORUNNINGAPP,
        /// <summary>
        /// Monitoring status is unknown
        /// </summary>
        UNKNOWN,

        // The names the axis monitor (058) uses: those of the states above, and the states it tells apart besides.
        InProgress = INPROGRESS,
        Error = ERROR,
        PLCOpenError = PLCOPENERROR,
        CommsError = NOCOMMS,
        NotMonitoring = UNMONITORED,
        NoRunningApp = NORUNNINGAPP,
        Unknown = UNKNOWN,
        AppNotRunning,
        Comms,
        MonitoringInactive,
        Undefined,
        Undetermined,
        Unset,
        // The states the monitors read under the names above: a device or controller in error, operating, initialising.
        DeviceError = ERROR,
        Info = OK,
        Uninitialized = INPROGRESS
    };

    /// <summary>
    /// Enum defining PLCopen motion state values defined by DS402 and stored in the PLCopenMotionState parameter
    /// </summary>
    public enum PLCopenMotionStatus
    {
        /// <summary>
        /// State is Disabled
        /// </summary>
        Disabled,
        /// <summary>
        /// State is Standstill
        /// </summary>
        Standstill,
        /// <summary>
        /// State is Stopping
        /// </summary>
        Stopping,
        /// <summary>
        /// State is Discrete Motion
        /// </summary>
        DiscreteMotion,
        /// <summary>
        /// State is Continous Motion
        /// </summary>
        ContinuousMotion,
        /// <summary>
        /// State is Error Stop
        /// </summary>
        ErrorStop,
        /// <summary>
        /// State is Homing
        /// </summary>
        Homing,
        /// <summary>
        /// State is Sync Motion
        /// </summary>
        SyncMotion,
        /// <summary>
        /// State Ununssigned or no value or None
        /// </summary>
        UnspecifiedOrNone,
        // The names the axis monitor (058) uses.
        SynchronizedMotion = SyncMotion,
        Undefined = UnspecifiedOrNone,
    }

    /// <summary>
    /// Enum defining the different device types and hence monitorinmg arrangements supported in the system
    /// </summary>
    public enum MonitoredPLCopenDeviceType
    {
        /// <summary>
        /// AxisController, RemoteAxis, LocalAxis and MCi each name a distinct monitoring
        /// arrangement; Unspecified is the fallback when a device fits none of them.
        /// </summary>
        AxisController,
        /// <summary>
        /// A remote axis is a server axis seen from outside the controller, so monitoring of it is
        /// front-end only.
        /// </summary>
        RemoteAxis,
        /// <summary>
        /// A local axis is a special case of a server axis that is part of the application built on
        /// the controller itself.
        /// </summary>
        LocalAxis,
        /// <summary>
        /// MCi marks the parent monitor configuration that a monitoring selection hangs off through
        /// its MCiParent device object.
        /// </summary>
        MCi,
        // The names the axis monitor (058) uses: the types it tells apart besides (values of their own), an MCi device, a controller.
        Axis,
        VirtualAxis,
        AxisGroup,
        /// <summary>
        /// Being last, Unspecified leaves the meaning of every earlier value unchanged, so new
        /// device types should be added above it.
        /// </summary>
        Unspecified,
        Unknown = Unspecified,
        GenericMCiDevice = MCi,
        Controller = AxisController
    };

    /// <summary>
    /// Enum defining the kind of update applied to a monitored device
    /// </summary>
    public enum MonitoringUpdate
    {
        /// <summary>
        /// Full asks the control to reapply everything about the device, rather than the single
        /// item carried by one of the narrower kinds.
        /// </summary>
        Full,
        /// <summary>
        /// For Name the new device name travels in the newValue argument of
        /// OnMonitoredDeviceUpdated.
        /// </summary>
        Name,
        /// <summary>
        /// For DPs the new decimal places travel in newValue, and the limits may then need
        /// rechecking through CheckApplicationLimits.
        /// </summary>
        DPs,
        /// <summary>
        /// For UserUnits the new unit text travels in newValue.
        /// </summary>
        UserUnits,
        /// <summary>
        /// None means there is nothing to apply, so newValue carries nothing of use for this kind.
        /// </summary>
        None,
        // The names the axis monitor (058) uses: the updates it tells apart besides, and those above under its names.
        Colour,
        Fingerprint,
        Scope,
        Refresh,
        DecimalPlaces = DPs,
        DeviceName = Name,
        UserDefinedUnits = UserUnits
    };

    /// <summary>
    /// Interface definition for a scope with a name, by which it can be accessed
    /// </summary>
    public interface IValueScope
    {
        /// <summary>
        /// The name of this scope
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The value scope (not all the scope - i.e. no title or time needed)
        /// </summary>
        ElreVia.DralaTia.WinForms.Scope Scope { get; set; }

        /// <summary>
        /// The value panel showing the current value in its own scale
        /// </summary>
        FenveZa.ElreVia.DralaTia.WinForms.ValuePanel ValuePanel { get; set; }

        /// <summary>
        /// Whether to enable this scope for updates - i.e. to update from the axis
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Whether to suspend updates for the scopes based on whether this graph is synchronised for PPL hits, or not
        /// </summary>
        bool UpdatesSuspended { get; set; }
    }

    /// <summary>
    /// Interface defining the PLCopenAxisMonitor default control that all monitored device controls dervie from and 
    /// are controlled by, with generic information and operations for all devices
    /// </summary>
    public interface IDeviceMonitorControl
    {
        /// <summary>
        /// When this status changes the OnMonitoredDeviceUpdated() method should be called - each implementation needs
        /// to handle this - applying the new status
        /// </summary>
        PLCopenMonitorStatus DeviceStatus { get; set; }

        /// <summary>
        /// This holds the raw control state as an int, read from the device parameter rather than
        /// kept as an enum.
        /// </summary>
        int PLCOpenControlState { get; set; }
        /// <summary>
        /// This holds the raw motion state as an int, which maps onto PLCopenMotionStatus when it
        /// is in that enum's range.
        /// </summary>
        int PLCOpenMotionState { get; set; }
        /// <summary>
        /// This is settable on the control, whereas IMonitoredPLCopenDevice only exposes DeviceType
        /// for reading.
        /// </summary>
        MonitoredPLCopenDeviceType DeviceType { get; set; }

        /// <summary>
        /// This switches the control between monitoring and idle, and ToggleMonitoring(start) is
        /// the operation that changes it.
        /// </summary>
        bool MonitoringActive { get; set; }

        /// <summary>
        /// UpdateScope adds to this list, and ToggleScopesEnabled and ResetScopes act on the scopes
        /// it holds.
        /// </summary>
        List<IValueScope> ValueScopes { get; }
        /// <summary>
        /// This identifies which monitored device the control shows, matching
        /// IMonitoredPLCopenDevice.DeviceId.
        /// </summary>
        Guid DeviceId { get; }

        /// <summary>
        /// When the monitored axis device this control represents is updated - for instance, the name or decimal
        /// place scaling, the OnMonitoredDeviceUpdated() method should be called with the details of this, so that
        /// each implementation can handle this - applying the new value
        /// </summary>
        /// <param name="update">The update that needs to be applied</param>
        /// <param name="newValue">The new value for that update, if applicable</param>
        void OnMonitoredDeviceUpdated(MonitoringUpdate update, object newValue);

        /// <summary>
        /// Updates the child control that shows the given parameter
        /// </summary>
        /// <param name="param">Parameter whose value has changed</param>
        /// <param name="value">The new value of that parameter</param>
        void UpdateChildCtrlFromParameter(int param, object value);

        /// <summary>
        /// Starts or stops monitoring for this control
        /// </summary>
        /// <param name="start">Whether to start monitoring</param>
        void ToggleMonitoring(bool start);

        /// <summary>
        /// Method to update the decimal places based on either local or device value for scaling
        /// </summary>
        void SetDPScaling(short decimalPlaces);

        /// <summary>
        /// Creates a value scope with the minimum and maximum set to the defaults, without a title
        /// </summary>
        /// <param name="scopeName">Name to be given to this scope</param>
        /// <returns>A scope with the minimum and maximum set to the defaults, without a title</returns>
        ElreVia.DralaTia.WinForms.Scope CreateDefaultScope(string scopeName, bool showTitle = false);

        /// <summary>
        /// Creates a value scope with the minimum and maximum set to the defaults, without a title
        /// </summary>
        /// <param name="scopeName">Name to be given to this scope</param>
        /// <param name="height">Height of this scope in pixels</param>
        /// <returns>A scope with the minimum and maximum set to the defaults, width gigh giving from the height in pixels given</returns>
        ElreVia.DralaTia.WinForms.Scope CreateTabPageScope(string scopeName, int height);

        /// <summary>
        /// Creates a value scope with the minimum and maximum set to those requested, with the title part of the graph shown
        /// </summary>
        /// <param name="scopeName">Name to be given to this scope</param>
        /// <param name="minVal">The minimum value that this scope should show with</param>
        /// <param name="maxVal">The maximum value that this scope should show with</param>
        /// <returns>Returns a scope with the minimum and maximum set to those requested, with the title part of the graph shown</returns>
        ElreVia.DralaTia.WinForms.Scope CreateScaledScopeControl(string scopeName, double minVal, double maxVal);

        /// <summary>
        /// Updates the scope, setting all its properties and adding it to the list of ValueScopes that this control represents
        /// </summary>
        /// <param name="param">Parameter to be set for this scope</param>
        /// <param name="value">The value through which to set the scope parameter</param>
        void UpdateScope(int param, int value);

        /// <summary>
        /// Toggles all scope to response to the device updates as set out in the IValueScope Enabled members
        /// </summary>
        /// <param name="enable">Whether to enable all the scopes to respond to device updates</param>
        /// <param name="reset">Whether to reset the scope to reset axis positions</param>
        void ToggleScopesEnabled(bool enable, bool reset);

        /// <summary>
        /// Resets the value scopes
        /// </summary>
        void ResetScopes();

        /// <summary>
        /// Reset the contents of a single scope
        /// </summary>
        /// <param name="scope">Scopte to reset the contents of</param>
        void ResetScope(ElreVia.DralaTia.WinForms.Scope scope);

        /// <summary>
        /// Method called on updates from the TargetActionSubscriber update to update any controls that are subscribed
        /// this may not be needed or appropriate for all controls, depending on whether they monitor active PLCopen
        /// function block status values through the TargetActionSubscriber
        /// </summary>
        void UpdateStatusActions();

        /// <summary>
        /// Requests the parameter manager retrieves new values for the parameters that need to be monitored 
        /// based on the specific control view being shown (i.e. they are smart controls that only update
        /// params that need to be monitored depending on the view being shown - allowing available comms bandwidth
        /// to be most effectively used 
        /// </summary>
        void RefreshValues();

        /// <summary>
        /// When setting the axis decimal places the lower and upper limits need to be set, which allows this
        /// to be checked after any change so that can change if outiside of range
        /// </summary>
        void CheckApplicationLimits();

        /// <summary>
        /// Method to save monitoring page content to the app
        /// </summary>
        void Save();

        /// <summary>
        /// Returns the user control that this interface applies to - all monitoring user controls need to derive
        /// from a BasePLCopenAxisMonitorControl hence this winforms control
        /// </summary>
        UserControl GetBaseUserControl { get; }

        /// <summary>
        /// Returns the winforms control reference - to prevent needing to recast for upcast to this interface from
        /// all controls that should implement it
        /// </summary>
        Control GetBaseControl { get; }
    }
    #endregion
}
