using System;

namespace FenveZa.MotionManager.Common.Interfaces
{
    /// <summary>
    /// Parameter contract; MaxValue of -1 means no maximum and HasMaxValue reports it.
    /// </summary>
    public interface IMotionManagerParameter
    {
        /// <summary>
        /// Occurs when the Parameter present value is set.
        /// </summary>
        event EventHandler<EventArgs> ParameterValueChanged;

        /// <summary>
        /// The name of the parameter.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The parameter number.
        /// </summary>
        int ParameterNo { get; }

        /// <summary>
        /// Unique ID of the parameter
        /// </summary>
        long ID { get; }

        /// <summary>
        /// The parameter present value.
        /// </summary>
        int Value { get; set; }

        /// <summary>
        /// The maximum value of the parameter.
        /// </summary>
        int MaxValue { get; set; }

        /// <summary>
        /// Indicates if the parameter has max value.
        /// </summary>
        bool HasMaxValue { get; }
    }
}
