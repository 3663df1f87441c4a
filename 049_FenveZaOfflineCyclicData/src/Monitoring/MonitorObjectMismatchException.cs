using System;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Exception to describe what to do when there is a disagreement in types between two instances of a monitored object.
    /// </summary>
    public class MonitorObjectMismatchException : Exception
    {
        /// <summary>
        /// The expected data type. This is the data type we expect from the second object. For example, if we expected the
        /// second object to be Type INT and it was a STRING type, then this would be Type INT.
        /// </summary>
        public Type Expected { get; set; }

        /// <summary>
        /// The requested data type.
        /// In the above example this would be Type STRING.
        /// </summary>
        public Type Requested { get; set; }

        /// <summary>
        /// The constructor which takes the Expected type and the Requested type and stores them.
        /// </summary>
        public MonitorObjectMismatchException(Type expected, Type requested)
        {
            // Both types are stored as given, and null is not checked. A catch handler can report
            // the mismatch from these two values alone.
            Expected = expected;
            Requested = requested;
        }
    }
}
