using System;

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// An object being monitored by the AutoCodeManager.
    /// </summary>
    public interface IMonitoredObject
    {
        #region Properties
        /// <summary>
        /// The number of child levels to monitor. 0, 1 or infinity (-1).
        /// </summary>
        int ChildDepth { get; }

        /// <summary>
        /// The GUID of the monitored object.
        /// </summary>
        Guid ObjectId { get; }

        /// <summary>
        /// The number of parent levels to monitor. 0, 1 or infinity (-1).
        /// </summary>
        int ParentDepth { get; }
        #endregion
    }
}
