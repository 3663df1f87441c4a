using System;

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// Monitored Object
    /// </summary>
    /// <seealso cref="FenveZa.MachineControlStudio.AutoCode.IMonitoredObject" />
    public class MonitoredObject : IMonitoredObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MonitoredObject"/> class.
        /// </summary>
        /// <param name="objectId">Identifier of the object.</param>
        /// <param name="parentDepth">Relations to parents.</param>
        /// <param name="childDepth">Relations to children.</param>
        public MonitoredObject(Guid objectId, int parentDepth, int childDepth)
        {
            // The depths are stored without checking their range or sign.
            ObjectId = objectId;
            ParentDepth = parentDepth;
            ChildDepth = childDepth;
        }

        /// <summary>
        /// Gets relations to children.
        /// </summary>
        /// <value>
        /// The child depth.
        /// </value>
        public int ChildDepth { get; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid ObjectId { get; }

        /// <summary>
        /// Gets relations to parents.
        /// </summary>
        /// <value>
        /// The parent depth.
        /// </value>
        public int ParentDepth { get; }
    }
}
