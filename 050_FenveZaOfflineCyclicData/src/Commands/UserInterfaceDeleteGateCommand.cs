using System;
using System.ComponentModel;
using FenveZa.MachineControlStudio.Common.WPF;

namespace FenveZa.OfflineCyclicData.Commands
{
	/// <summary>
	/// Command to support delete of commands once the delegate has been removed.
	/// </summary>
	public class UserInterfaceDeleteGateCommand : DelegateCommand, INotifyPropertyChanged
	{
		/// <summary>
		/// Initialises a new Instance of this class
		/// </summary>
		/// <param name="execute">Delegate Execute Action</param>
		public UserInterfaceDeleteGateCommand(Action<Object> execute) : base(execute)
		{
		}

		/// <summary>
		/// Initialises a new Instance of this class
		/// </summary>
		/// <param name="execute">Execute delegate</param>
		/// <param name="canExecute">determines if execute is allowed</param>
		public UserInterfaceDeleteGateCommand(Action<Object> execute, Predicate<Object> canExecute):base(execute, canExecute)
		{
		}

		/// <summary>
		/// Backing fields for the bindable display properties; each setter raises PropertyChanged
		/// only on an actual change.
		/// </summary>
		string _title;
		string _description;
		string _iconUri;
		string _altIconUri;

		public string Title
		{
			get{return _title;}
			// Protected so only subclasses set the text, usually in their constructor.
			protected set
			{
				if (_title == value) return;
				_title = value;
				OnPropertyChanged("Title");
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
			protected set
			{
				if (_description == value) return;
				_description = value;
				OnPropertyChanged("Description");
			}
		}

		public string IconUri
		{
			get{return _iconUri;}
			// Public, unlike Title and Description, so callers outside the command may swap icons.
			set
			{
				if (Object.Equals(_iconUri, value)) return;
				_iconUri = value;
				OnPropertyChanged("IconUri");
			}
		}

		public string AltIconUri
		{
			get{return _altIconUri;}
			set
			{
				if (Object.Equals(_altIconUri, value)) return;
				_altIconUri = value;
				OnPropertyChanged("AltIconUri");
			}
		}

		/// <summary>
		/// raised when properies change
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event for the specified property
		/// </summary>
		/// <param name="propertyName">name of the prop, empty string implies all</param>
		protected void OnPropertyChanged(string propertyName)
		{
			// Checked for null because there may be no subscribers; an empty name means all
			// properties changed.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
