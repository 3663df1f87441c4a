using System;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Data Class to list link status Easy mode variables and its status.
    /// </summary>
    public class EasyModeMonitoring
    {
        /// <summary>
        /// Easy Mode Monitoring Active
        /// </summary>
        public bool IsEasyModeMonitoring { get; set; }
        /// <summary>
        /// FFE Version 2 compliant
        /// </summary>
        public bool IsFFEVersionTwo { get; set; }
    }
}
