using FenveZa.Elrevia.Plugins.CustomMenus.Exceptions;
using System;

namespace FenveZa.Elrevia.Plugins.CustomMenus.DataTypes
{
    /// <summary>
    ///   Counts the parameters of one data type size in a custom menu
    /// </summary>
    public class DataTypeSizeCounter : IDataTypeSizeCounter
    {
        #region Properties

        /// <summary>
        ///   The Size of this counter
        /// </summary>
        public DataTypeSize Size { get; private set; }

        /// <summary>
        ///   The maximum of DataTypes of this size permitted in a custom menu
        /// </summary>
        public int MaxAllowed { get; private set; }

        /// <summary>
        ///   The number of DataTypes of this size that are in a custom menu
        /// </summary>
        public int Count { get; private set; }

        #endregion

        #region Events

        /// <summary>
        ///   Fired if a DataType is added to this counter
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler Added;

        /// <summary>
        ///   Fired if a DataType is removed from this counter
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler Removed;

        /// <summary>
        ///   Fired if this counter is cleared
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler Cleared;

        #endregion

        #region Constructors

        /// <summary>
        /// Count starts at 0. maxAllowed is not checked, so 0 or a negative value makes CanAdd
        /// always false.
        /// </summary>
        public DataTypeSizeCounter(DataTypeSize counterSize, int maxAllowed)
        {
            Size = counterSize;
            MaxAllowed = maxAllowed;
        }

        #endregion

        #region Methods

        /// <summary>
        ///   Checks to see if the counter can add a parameter
        /// </summary>
        public bool CanAdd(ICustomParameter parameter)
        {
            // This is the same as Count < MaxAllowed. The parameter itself is not inspected, so
            // only the count matters.
            return Count <= MaxAllowed - 1;
        }

        /// <summary>
        ///   Adds the size of a data type to the relevant counter size
        /// </summary>
        /// <param name="parameter"> The parameter to add </param>
        public void Register(ICustomParameter parameter)
        {
            // The type check runs before the capacity check. A parameter of the wrong size throws
            // IncorrectDataTypeAddedException even when the counter is full, and a type with no
            // size mapping throws from the converter.
            if (DataTypeConverters.TypeToSizeConverter(parameter.DataType) != Size)
            {
                throw new IncorrectDataTypeAddedException();
            }

            if (CanAdd(parameter))
            {
                // The count is incremented before Added is raised, so handlers already see the new
                // Count.
                Count++;
                RaiseEvent(Added);
            }
            else
            {
                throw new MaximumDataTypeAllowedException(Size);
            }
        }

        /// <summary>
        ///   Removes the size of a data type from the relevant counter
        /// </summary>
        /// <param name="parameter"> The parameter to remove </param>
        public void UnRegister(ICustomParameter parameter)
        {
            if (DataTypeConverters.TypeToSizeConverter(parameter.DataType) != Size)
            {
                throw new IncorrectDataTypeAddedException();
            }

            // This guards against the count going below zero when there are more unregisters than
            // registers.
            if (Count == 0)
            {
                throw new NoDataTypeRemainingException();
            }

            Count--;

            RaiseEvent(Removed);
        }

        /// <summary>
        ///   Resets the data types currently available and raises event
        /// </summary>
        public void Clear()
        {
            // Cleared is raised even when Count was already 0.
            Count = 0;
            RaiseEvent(Cleared);
        }

        #region Private Helper Methods

        /// <summary>
        ///   Helper method to raise events if there are any subscribed handlers
        /// </summary>
        /// <param name="handler"> the handler being checked on </param>
        private void RaiseEvent(EventHandler handler)
        {
            // The null-conditional call invokes a captured copy of the delegate, so a handler that
            // unsubscribes during the call cannot cause a null dereference.
            handler?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #endregion
    }
}
