namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.ParameterIds
{
    using System.Collections.Generic;
    using System.Linq;
    using GdParam = System.Int64;
    using IntParam = System.Int32;

    /// <summary>
    /// Static Class of Parameters<para />
    /// Also contains collections of parameters for each device
    /// </summary>
    public static class ParamIDs
    {
        /// <summary>The user units parameter</summary>
        public const GdParam UserUnitsHostParam = 450000000;

        /// <summary>The decimal places parameter</summary>
        public const GdParam DecimalPlacesHostParam = 450000002;

        /// <summary>The maximum velocity parameter</summary>
        public const GdParam MaxVelocityAppl = 450000021;

        /// <summary>The maximum acceleration parameter</summary>
        public const GdParam MaxAccelerationAppl = 450000022;

        /// <summary>The maximum deceleration parameter</summary>
        public const GdParam MaxDecelerationAppl = 450000023;

        /// <summary>The maximum jerk parameter</summary>
        public const GdParam MaxJerkAppl = 450000024;

        /// <summary>The parameter number for the actual Slave position with of CT_AMC_Slave / CT_EDS402_AMC_Slave</summary>
        public static IntParam ParamAMCSlavePos
        {
            // Also used as a key in RemoteAxis and in the basic key list, so changing it moves the
            // entry in both.
            get { return 20; }
        }

        /// <summary>The parameter number for the actual Slave speed with of CT_AMC_Slave / CT_EDS402_AMC_Slave</summary>
        public static IntParam ParamAMCSlaveSpeed
        { 
            get { return 21; } 
        }

        /// <summary>Percentage Rated Load</summary>
        public static IntParam ParamPercentageLoad
        {
            // Also a key in RemoteAxis; the value must stay unique among its keys or the
            // dictionary initialiser throws on load.
            get { return 25; }
        }
        #region Dictionaries

        /// <summary>
        /// Gets the basic parameters of the axis device to be monitored.
        /// </summary>
        public static Dictionary<int, MonitoredParamType> BasicAxis
        {
            get
            {
                // Built again on every read, so callers get a new dictionary each time and changes
                // to it never reach RemoteAxis.
                return RemoteAxis
                .Where(p => _basicParamKeys.Contains(p.Key))
                .ToDictionary(d => d.Key, d => d.Value);
            }
        }

        /// <summary>
        /// Gets the local axis parameters to be monitored.
        /// </summary>
        public static Dictionary<int, MonitoredParamType> LocalAxis
        {
            get
            {
                // Every RemoteAxis entry except the link-state ones (8 and 10), so a local axis
                // keeps 13 of the 15 entries.
                return RemoteAxis
                .Where(p => p.Value != MonitoredParamType.LinkState)
                .ToDictionary(p => p.Key, p => p.Value);
            }
        }

        /// <summary>
        /// Keys of the basic axis parameters
        /// </summary>
        private static int[] _basicParamKeys = { 0, 1, 4, ParamAMCSlavePos, ParamAMCSlaveSpeed };
            
        /// <summary>
        /// Controller Parameters
        /// </summary>
        public static Dictionary<int, MonitoredParamType> Controller 
            = new Dictionary<int, MonitoredParamType>
                {
                    { 0, MonitoredParamType.DeviceState },
                    { 1, MonitoredParamType.DeviceError }
                };

        /// <summary>
        /// Remote Axis Parameters
        /// </summary>
        public static Dictionary<int, MonitoredParamType> RemoteAxis 
            = new Dictionary<int, MonitoredParamType>
                {
                    { 0, MonitoredParamType.PLCopenControlState },
                    { 1, MonitoredParamType.PLCopenState },
                    { 2, MonitoredParamType.PLCopenError },
                    { 4, MonitoredParamType.DeviceState },
                    { 5, MonitoredParamType.DeviceError },
                    { 8, MonitoredParamType.LinkState },
                    { 10, MonitoredParamType.LinkState },
                    { 18, MonitoredParamType.MotionDetail },
                    { 19, MonitoredParamType.MotionDetail },
                    { ParamAMCSlavePos, MonitoredParamType.MotionScope },
                    { ParamAMCSlaveSpeed, MonitoredParamType.MotionScope },
                    { 22, MonitoredParamType.MotionDetail },
                    { 23, MonitoredParamType.MotionDetail },
                    { 24, MonitoredParamType.MotionDetail },
                    { ParamPercentageLoad, MonitoredParamType.MotionScope }
                };

        /// <summary>
        /// ENF Detection - Tripped and Sub Trip parameters
        /// </summary>
        public static Dictionary<int, MonitoredParamType> AxisTrip
            = new Dictionary<int, MonitoredParamType>
                {
                    { 14, MonitoredParamType.Trip },
                    { 15, MonitoredParamType.SubTrip }
                };
        #endregion
    }
}
