/*
 * Adapts a pair of delegates to the WPF ICommand interface. Execute runs the action, and
 * CanExecute asks the predicate, or returns true when none was given.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace FenveZa.MachineControlStudio.Common.WPF
{
	public class DelegateCommand : ICommand
	{
		private readonly Action<object> _execute;
		private readonly Predicate<object> _canExecute;

		public DelegateCommand(Action<object> execute) : this(execute, null)
		{
		}

		public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
		{
			if (execute == null)
			{
				throw new ArgumentNullException("execute");
			}
			_execute = execute;
			_canExecute = canExecute;
		}

		[DebuggerStepThrough]
		public bool CanExecute(object parameter)
		{
			if (_canExecute == null)
			{
				return true;
			}
			return _canExecute(parameter);
		}

		public event EventHandler CanExecuteChanged
		{
			add
			{
				// CommandManager here is the WPF class from System.Windows.Input. Listeners are
				// re-queried whenever WPF raises RequerySuggested, since this class has no way to
				// raise the event itself.
				CommandManager.RequerySuggested += value;
			}
			remove
			{
				CommandManager.RequerySuggested -= value;
			}
		}
		
		public void Execute(object parameter)
		{
			_execute(parameter);
		}
	}
}
