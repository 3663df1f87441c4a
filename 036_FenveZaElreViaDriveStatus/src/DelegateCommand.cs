// ********************************************************************
// 
// Implements ICommand but requires a type parameter
// 
// ********************************************************************

using System;
using System.Diagnostics.Contracts;
using System.Windows.Input;

namespace FenveZa.ElreVia.DriveStatus
{
    
    /// <typeparam name="T">Type of the command parameter</typeparam>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeFunction;
        private readonly Func<T, bool> _canExecute;

        /// <summary>
        /// Initializes a new instance of <see cref="DelegateCommand{T}"/>.
        /// </summary>
        /// <param name="execute">Delegate to execute when Execute is called on the command.</param>
        /// <param name="canExecute">Delegate to invoke when CanExecute is called on the command.</param>
        /// <seealso cref="CanExecute"/>
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            // Both delegates are required, so Execute and CanExecute can call them without a null
            // check.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            if (canExecute == null)
            {
                throw new ArgumentNullException("canExecute");
            }
            
            _executeFunction = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Executes the command by invoking the execute delegate.
        /// </summary>
        /// <param name="parameter">The command parameter to pass.</param>
        public void Execute(object parameter)
        {
            if (_executeFunction != null)
            {
                // The cast throws InvalidCastException if the parameter is not a T, and a null
                // parameter throws when T is a value type.
                _executeFunction((T)parameter);
            }
        }

        /// <summary>
        /// Determines if the command can execute by invoking the canExecute delegate.
        /// </summary>
        /// <param name="parameter">The command parameter to pass.</param>
        /// <returns>
        /// Returns <c>true</c> if the command can execute.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // A null parameter cannot be cast to a value type T, so this returns false because the
            // constructor never leaves _canExecute null.
            if (parameter == null && typeof(T).IsValueType)
                return _canExecute == null;
            return _canExecute((T)parameter);
        }

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises <see cref="ICommand.CanExecuteChanged"/> so every 
        /// command invoker can requery <see cref="ICommand.CanExecute"/> to check if the
        /// <see cref="DelegateCommand{T}"/> can execute.<para/>
        /// </summary>
        public void ForceCanExecuteChanged()
        {
            // Copying the handler first means a subscriber removed between the check and the call
            // cannot cause a null reference.
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
