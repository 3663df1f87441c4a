using System;

namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    /// <summary>
    /// This exception is thrown when comparing memory areas of two different sizes
    /// </summary>
    public class MismatchedMemoryComparisonException : Exception
    {
        #region Public Properties

        /// <summary>
        /// Gets the message of exception
        /// </summary>
        public override string Message
        {
            get
            {
                // The text is fixed, so every instance reports the same message and carries no
                // sizes, area or offset from the failing comparison.
                return "Comparitive memory size mismatched for memory area and offset";
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Creates <see cref="MismatchedMemoryComparisonException"/>
        /// </summary>
        public MismatchedMemoryComparisonException() : base() { }

        #endregion
    }
}
