namespace FenveZa.BririNia.Modules.Scanning
{
	using FenveZa.CommsServer;
	using FenveZa.MachineControlStudio.NetworkScanner;
	using System;
	using System.Collections.ObjectModel;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Threading;
	using FenveZa.MachineControlStudio.Common.Helpers;
	using FenveZa.MachineControlStudio.Common.WPF;
	using FenveZa.MachineControlStudio.ProjectBuilder;
	using System.ComponentModel;
	using System.Linq;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.DeviceObject;
	using _3S.ElreVia.Core.Components;
	using FenveZa.ElreVia.Comms;

	/// <summary>
	/// Interaction logic for ModuleScanningWindow.xaml
	/// </summary>
	public partial class ModuleScanningWindow : Window, INotifyPropertyChanged
    {
        #region Private Constants

        /// <summary>
        /// The module type identifier.
        /// </summary>
        private const int ModuleTypeId = 68;

        /// <summary>
        /// The module category.
        /// </summary>
        private const int ModuleCategory = 42007; 

        #endregion
        #region Private Members

        /// <summary>
        /// Flag for if scanning
        /// </summary>
        private bool _isScanning;

        /// <summary>
        /// The device scanner
        /// </summary>
        private ICouplerDeviceResolver _resolver;

        /// <summary>
        /// Flag for if resolving
        /// </summary>
        private bool _isResolving;

        /// <summary>
        /// Flag for timeout
        /// </summary>
        private bool _timeout;

        /// <summary>
        /// The project header text
        /// </summary>
        private string _projectHeaderText;

        /// <summary>
        /// The online header text
        /// </summary>
        private string _onlineHeaderText;

        #endregion
        #region Public Properties

        /// <summary>
        /// The comms address
        /// </summary>
        public CommsAddress Address { get; private set; }

        /// <summary>
        /// The comms protocol
        /// </summary>
        public Protocol Protocol { get; private set; }

        /// <summary>
        /// The coupler device
        /// </summary>
        public IDeviceObject CouplerDevice { get; private set; }

        /// <summary>
        /// The modules collection
        /// </summary>
        public ObservableCollection<ModuleViewModel> Modules { get; private set; }

        /// <summary>
        /// The errors
        /// </summary>
        public ObservableCollection<ErrorViewModel> Errors { get; private set; }

        /// <summary>
        /// Gets the scanning command
        /// </summary>
        public ICommand ScanCommand { get; private set; }

        /// <summary>
        /// Gets the OK command
        /// </summary>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Gets the Cancel command
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether a scan has timed out.
        /// </summary>
        public bool Timeout
        {
            get
            {
                return _timeout;
            }

            private set
            {
                if (value == _timeout)
                {
                    return;
                }

                _timeout = value;
                OnPropertyChanged(nameof(Timeout));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether resolving is in progress.
        /// </summary>
        public bool IsResolving
        {
            get
            {
                return _isResolving;
            }

            private set
            {
                if (value == _isResolving)
                {
                    return;
                }

                _isResolving = value;
                OnPropertyChanged(nameof(IsResolving));
            }
        }

        /// <summary>
        /// Gets the address string.
        /// </summary>
        public string AddressStr => this.Address?.IpAddress?.ToString() ?? "<Not Set>";
        
        /// <summary>
        /// Gets or sets a value indicating whether the coupler is scanning.
        /// </summary>
        public bool IsScanning
        {
            get
            {
                return _isScanning;
            }

            private set
            {
                if (value == _isScanning)
                {
                    return;
                }

                _isScanning = value;
                OnPropertyChanged(nameof(IsScanning));
            }
        }
		
        /// <summary>
        /// Gets the project header text.
        /// </summary>
        public string ProjectHeaderText
        {
            get
            {
                return _projectHeaderText;
            }

            private set
            {
                if (value == _projectHeaderText)
                {
                    return;
                }

                _projectHeaderText = value;
                OnPropertyChanged(nameof(ProjectHeaderText));
            }
        }

        /// <summary>
        /// Gets the online header text.
        /// </summary>
        public string OnlineHeaderText
        {
            get
            {
                return _onlineHeaderText;
            }

            private set
            {
                if (value == _onlineHeaderText)
                {
                    return;
                }

                _onlineHeaderText = value;
                OnPropertyChanged(nameof(OnlineHeaderText));
            }
        }
		#endregion


		#region Public Constructor

		/// <summary>
		/// Initialises a new instance of the <see cref="ModuleScanningWindow"/> class.
		/// </summary>
		public ModuleScanningWindow(IMetaObject meta)
		{
			// Initilise the component with all members required to display the window.
			this.InitializeComponent();

			// Initialise a collection of modules, the model to be displayed in the DataGrid.
			this.Modules = new ObservableCollection<ModuleViewModel>();

			// Initialise a collection of errors, the model to be display in the DataGrid.
			this.Errors = new ObservableCollection<ErrorViewModel>();

			// Setup our commands.
			this.ScanCommand = new DelegateCommand(this.ScanCommandExecute, this.ScanCommandCanExecute);
			// Ok and Cancel are bound as commands, so WPF re-queries their CanExecute state;
			// OkCommandCanExecute is what keeps the button disabled until a scan has produced a
			// resolver.
			this.OkCommand = new DelegateCommand(this.OkCommandExecute, this.OkCommandCanExecute);
			this.CancelCommand = new DelegateCommand(this.CancelCommandExecute, this.CancelCommandCanExecute);

			// This is null when the meta object is not a device object; the resolver is later
			// built from this value as it stands.
			this.CouplerDevice = meta.Object as IDeviceObject;
			
			// Set the DataContext to our ModuleScanningWindow instance. The binding within
			// the XAML will also inherit the same DataContext.
			this.DataContext = this;

			// Address and Protocol must be set before PopulateModules, which reports an error and
			// never scans while either is null.
			this.SetCommsProperties(meta);

			this.PopulateModules();
		}

        #endregion


        #region Private Event Methods

        // ReSharper disable once UnusedParameter.Local
        /// <summary>
        /// Determines if it's possible to cancel.
        /// </summary>
        private bool CancelCommandCanExecute(object obj)
        {
            return true;
        }

        // ReSharper disable once UnusedParameter.Local because the delegate has this signature
        /// <summary>
        /// Close the window.
        /// </summary>
        private void CancelCommandExecute(object obj)
        {
	        // Setting DialogResult lets the caller of ShowDialog see the cancel as false.
	        this.DialogResult = false;
            this.Close();
        }

        // ReSharper disable once UnusedParameter.Local
        /// <summary>
        /// Determines if it's possible to scan for modules.
        /// </summary>
        private bool ScanCommandCanExecute(object obj)
        {
            // Blocking while IsScanning stops a second scanner from starting before the first
            // one's completion event has rebuilt the module list.
            return this.Address != null &&
                   this.Protocol != null &&
                   this.IsScanning == false;
        }

        // ReSharper disable once UnusedParameter.Local
        /// <summary>
        /// Do a scan.
        /// </summary>
        private void ScanCommandExecute(object obj)
        {
			// Reset resolver ready to start again.
	        this._resolver = null;

	        // Clear the error list before re-scanning.
	        this.Errors.Clear();

            // Clearing the resolver first keeps Ok disabled until the new scan completes.
            this.PopulateModules();
        }

        // ReSharper disable once FunctionComplexityOverflow
        // ReSharper disable once UnusedParameter.Local
        /// <summary>
        /// Determines if it's possible to reconfigure.
        /// </summary>
        private bool OkCommandCanExecute(object obj)
        {
	        // The checks below run in this order, and any one of them failing disables Ok:
	        // resolving in progress, no scan result, a timed-out scan, an Error-level entry, or a
	        // module with an Out_of_Scope action.
	        if (this.IsResolving)
	        {
		        return false;
	        }

            if (this._resolver == null)
            {
                return false;
            }

            if (this.Timeout)
            {
	            return false;
            }
            
            // If any of the errors in the error collection are severity 'Error', do
            // not allow reconfigure to be enabled so the 'Ok' button is disabled.
            if (this.Errors.Any(e => e.ErrorLevel == ErrorLevel.Error))
            {
				return false;
            }

            // Even if there were no scanner errors, if the user has done something
            // silly in the resolution, don't allow reconfigure.
            if(this.Modules.Any(m => m.ProjectResolutionAction == ProjectResolutionAction.Out_of_Scope))
			{
				return false;
			}
			
            return true;
        }

        /// <summary>
        /// Resolve module configuration and close the window.
        /// </summary>
        private void OkCommandExecute(object obj)
        {
	        // Ok stays disabled from this point. IsResolving is only reset when Resolve succeeds,
	        // so a failed resolve leaves the window open with Ok still disabled.
	        this.IsResolving = true;

			// The dispatcher is captured here on the UI thread. The task then marshals Resolve
			// back onto it, so Resolve runs on the UI thread after this handler returns, not on
			// the task's thread.
			var dispatcher = Dispatcher.CurrentDispatcher;
			Task reconfigureTask = new Task(
				() =>
				{
					dispatcher.BeginInvoke((Action)this.Resolve);
				});

			reconfigureTask.Start();
		}

        private void Resolve()
        {
	        // When Resolve returns false, the window stays open and DialogResult is left unset.
	        if (this._resolver != null &&
	            this._resolver.Resolve())
	        {
				this.IsResolving = false;
				this.DialogResult = true;
		        Close();
	        }
		}

        /// <summary>
        /// Uses the current project device to walk up the project tree looking for a device with direct communication (eg. Generic EthernetIP Device)
        /// </summary>
        /// <param name="meta">Metaobject to find comms properties for</param>
        private void SetCommsProperties(IMetaObject meta)
        {
			// Use the device editor frame to walk up the project tree (through gateways, servers, coupler devices) until we find an object that supports direct communication (eg. Generic EthernetIP Device)	
			var iface = (meta.Object as IDeviceObject);
			// This walks up the tree until a device allows direct communication. If none is found,
			// iface ends up null and the comms properties stay unset.
			while (iface != null && !iface.AllowsDirectCommunication)
			{
				iface = iface.FindObjectAbove<IDeviceObject>();
			}

			// Get the IP Address from the project device
			if (iface != null)
			{
				// Only an ICTDeviceAddress can supply a protocol and address. Any other address
				// type leaves scanning disabled.
				var deviceAddress = iface.CommunicationSettings.Address as ICTDeviceAddress;
				
				if (deviceAddress != null)
				{
					this.Protocol = deviceAddress.CreateCommsProtocol();
					this.Address = deviceAddress.CreateCommsAddress();
				}
			}
        }

        /// <summary>
        /// Populate the window with module objects and start a new scan operation.
        /// </summary>
        private void PopulateModules()
        {
	        // The headers are reset before the checks so they drop any counts left from an earlier
	        // scan.
	        ProjectHeaderText = "Project";
	        OnlineHeaderText = "Online";

	        // Ensure that communications pre-requisites are met to perform scanning
	        if (this.Address == null ||
	            this.Protocol == null)
	        {
                this.Errors.Add(new ErrorViewModel(ErrorLevel.Error, "Please set the coupler address via the gateway and try again."));
		        return;
	        }

            // A new scanner is created on each call, and its completion handler removes itself
            // when it fires, so repeated scans do not stack handlers.
            INetworkCouplerScanner scanner = ComponentManager.Singleton.CreateInstance<INetworkCouplerScanner>(new Guid("CDF02AF1-9D7C-4C29-9594-C66713904620"));
            scanner.CouplerScannerComplete += this.Scanner_CouplerScannerComplete;

            // Modules are cleared only when the scan actually starts. If Go returns false,
            // IsScanning stays false and the previous rows remain.
            if (scanner.Go(ModuleCategory, ModuleTypeId, this.Protocol, this.Address))
			{
				this.IsScanning = true;
				this.Modules.Clear();
			}
        }

        /// <summary>
        /// The event handler for when the CouplerScanner returns
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args
        /// </param>
        private void Scanner_CouplerScannerComplete(object sender, CouplerScannerCompleteArgs e)
        {
			INetworkCouplerScanner scanner = sender as INetworkCouplerScanner;
			if (scanner != null)
			{
				scanner.CouplerScannerComplete -= this.Scanner_CouplerScannerComplete;
			}

            // A timeout is still passed to the resolver below, but OkCommandCanExecute rejects it.
            this.Timeout = e.NetworkCoupler.ScanStatus == CouplerScanStatus.Timeout;

            if (this.Timeout)
	        {
	            this.Errors.Add(new ErrorViewModel(ErrorLevel.Error, "Failed to communicate with the device. Please check and try again."));
	        }

            IDeviceResolverManager mgr = ComponentManager.Singleton.CreateInstance<IDeviceResolverManager>(new Guid("F965B8B5-97AC-4E64-89D4-5AFC84C300DD"));
            _resolver = mgr.GetCouplerResolver(this.CouplerDevice, e.NetworkCoupler);
            // ModulePosition is 1-based: the resolver at index 0 is shown as position 1.
            for (int i = 1; i <= this._resolver.ModuleResolvers.Count(); i++)
            {
	            // Populate view models.
	            this.Modules.Add(new ModuleViewModel(this._resolver.ModuleResolvers.ElementAt(i - 1), i));
            }

            // Either side can have empty slots, so the two counts can differ. For example, 5
            // resolvers with 4 project descriptions and 3 online ones give "Project (4)" and
            // "Online (3)".
            this.ProjectHeaderText = $"Project ({this._resolver.ModuleResolvers.Count(r => r.ProjectDeviceDescription != null)})";
            this.OnlineHeaderText = $"Online ({this._resolver.ModuleResolvers.Count(r => r.OnlineDeviceDescription != null)})";
            this.IsScanning = false;
            // This forces WPF to re-evaluate the command states now that the scan has changed
            // them.
            CommandManager.InvalidateRequerySuggested();
        }
		#endregion

		#region INotifyPropertyChanged Implementation
		/// <summary>
		/// Occurs when a property value changes. This will notify the DataGrid to perform a refresh.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The property changed handler.
		/// </summary>
		/// <param name="propertyName">
		/// The property name.
		/// </param>
		[FenveZa.ElreVia.Plugins.Common.Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
	        // Copying the handler to a local guards against a subscriber detaching between the
	        // null check and the call.
	        PropertyChangedEventHandler handler = this.PropertyChanged;

			handler?.Invoke(
				this,
				new PropertyChangedEventArgs(
					propertyName));
        }
        #endregion
    }
}
