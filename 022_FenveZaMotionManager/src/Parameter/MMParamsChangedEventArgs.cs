/*
 * Reports a parameter change, saying whether several parameters changed and optionally which
 * single parameter changed.
 */
using System;
using FenveZa.MotionManager.Common.Interfaces;

namespace FenveZa.MotionManager.Parameter
{
    public class MMParamsChangedEventArgs : EventArgs
    {
        public bool MultipleParamsChanged { get; }

        public IMotionManagerParameter ChangedParam { get; }

        /// <summary>
        /// ChangedParam stays null when this constructor is used alone.
        /// </summary>
        public MMParamsChangedEventArgs(bool multipleParams)
        {
            MultipleParamsChanged = multipleParams;
        }

        public MMParamsChangedEventArgs(bool multipleParams, IMotionManagerParameter changedParam)
            : this(multipleParams)
        {
            ChangedParam = changedParam;
        }
    }
}
