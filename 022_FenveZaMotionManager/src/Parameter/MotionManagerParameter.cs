using System;
using FenveZa.MotionManager.Common;
using FenveZa.MotionManager.Common.Interfaces;

namespace FenveZa.MotionManager.Parameter
{
    /// <summary>
    /// Represents a Motion Manager specific Drive parameter.
    /// </summary>
    public class MotionManagerParameter : IMotionManagerParameter
    {
        private int _maxValue;

        /// <summary>
        /// Occurs when the Parameter present value is set.
        /// </summary>
        public event EventHandler<EventArgs> ParameterValueChanged;

        /// <summary>
        /// The name of the parameter.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The parameter number.
        /// </summary>
        public int ParameterNo { get; }

        /// <summary>
        /// Unique ID of the parameter
        /// </summary>
        public long ID { get; }
        
        /// <summary>
        /// The parameter present value.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// The maximum value of the parameter.
        /// </summary>
        public int MaxValue
        {
            get { return _maxValue; }

            set
            {
                // Max value of a selection parameter should be -1.
                if (MMHelper.IsSelectionParameter(Name) || _maxValue == value)
                {
                    return;
                }
                _maxValue = value;

                // The event fires only for a non-negative max, so setting -1 (no max) changes the
                // value silently.
                if (MaxValue >= 0)
                {
                    OnParamValueChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Indicates if the parameter has max value.
        /// </summary>
        public bool HasMaxValue
        {
            // -1 is the sentinel for "no maximum", as set by the constructor when maxValue is
            // null.
            get { return MaxValue != -1; }
        }

        /// <summary>
        /// Initializes a new MotionManagerParameter instance.
        /// </summary>
        /// <param name="name">Parameter name.</param>
        /// <param name="num">Parameter number.</param>
        /// <param name="id">ID of the parameter.</param>
        /// <param name="maxValue">MaxValue of the parameter.</param>
        public MotionManagerParameter(string name, int num, long? id, int? maxValue)
        {
            Name = name;
            ParameterNo = num;
            // A missing ID becomes 0 and a missing max becomes -1, meaning HasMaxValue is false.
            ID = id ?? 0;
            _maxValue = maxValue ?? -1;
        }

        /// <summary>
        /// Initializes a new MotionManagerParameter instance.
        /// </summary>
        /// <param name="name">Parameter name.</param>
        /// <param name="num">Parameter number.</param>
        /// <param name="value">Parameter present value.</param>
        public MotionManagerParameter(string name, int num, int value)
            : this(name, num, null, null)
        {
            // Setting Value does not raise ParameterValueChanged; only a MaxValue change does.
            Value = value;
        }

        public MotionManagerParameter(string name, int num, long? parameter, int value, int? maxValue)
            : this(name, num, parameter, maxValue)
        {
            Value = value;
        }

        private void OnParamValueChanged(EventArgs e)
        {
            ParameterValueChanged?.Invoke(this, e);
        }
    }
}
