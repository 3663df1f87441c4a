/*
 * Shows a drive's trip log in a data grid, with reset and refresh commands that act on the drive.
 * SetDeviceObject finds the device's online application once and hooks its login and logout.
 * Logging in, or loading the control, creates an ITripManager for the device and starts it;
 * logging out, or unloading, stops it and disposes it. TripManager is the shared state: the grid
 * binds to it, and both commands can run only while it is non-null. For that reason every start
 * and stop makes the commands check again whether they can run.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.Comms.Trips;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.DriveStatus.UI
{
    /// <summary>
    /// Interaction logic for DriveTripLogView.xaml
    /// </summary>
    public partial class DriveTripLogView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by SetDeviceObject until an application is found; later calls are ignored.
        /// </summary>
        private IDeviceObject _deviceObject;
        private ITripManager _tripManager;
        private IOnlineApplication _onlineApplication;
        /// <summary>
        /// Setting it raises a change notification, so bindings pick up a new manager or see that
        /// it is gone.
        /// </summary>
        public ITripManager TripManager
        {
            get
            {
                return _tripManager;
            }
            set
            {
                _tripManager = value;
                RaisePropertyChanged("TripManager");
            }
        }

        public DriveTripLogView()
        {
            InitializeComponent();
            // The view itself is the binding source, so XAML binds TripManager and the command
            // properties directly.
            DataContext = this;
        }

        /// <summary>
        /// The first device with an application wins, so login and logout handlers are attached only once.
        /// </summary>
        internal void SetDeviceObject(IDeviceObject deviceObject)
        {
            // Once an application has been found, later calls return at once, so the handlers are
            // never attached twice.
            if (_onlineApplication == null)
            {
                _deviceObject = deviceObject;

                // With no application object below the device, _onlineApplication stays null and
                // the next call tries again.
                var applicationObjects = _deviceObject.FindAllObjectsBelow<IApplicationObject>().ToList();

                if (applicationObjects != null && applicationObjects.Any())
                {
                    // The application whose DeviceGuid equals the device's object Guid is used;
                    // any other is ignored.
                    var applicationObject = applicationObjects.FirstOrDefault(ao => ao.DeviceGuid == _deviceObject.MetaObject.ObjectGuid);
                    if (applicationObject == null)
                        return; // may not have been compiled

                    _onlineApplication = SystemInstances.OnlineMgr.GetApplication(applicationObject.ApplicationGuid);

                    _onlineApplication.AfterApplicationLogin += OnAfterApplicationLogin;
                    _onlineApplication.AfterApplicationLogout += OnAfterApplicationLogout;

                    // An application that is already logged in has already fired its login event,
                    // so the trip manager is started here.
                    if (_onlineApplication.IsLoggedIn)
                    {
                        StartMonitoring();
                    }

                }
            }
        }

        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            StopMonitoring();
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            StartMonitoring();
        }

        private void OnUserControlUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            StopMonitoring();
        }

        /// <summary>
        /// Loading tries to start monitoring when there is no manager yet. If no application has
        /// been found, the type check in StartMonitoring fails, nothing is created, and Refresh is
        /// skipped as well.
        /// </summary>
        private void DriveTripLogView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (TripManager == null)
            {
                StartMonitoring();
            }

            if (TripManager != null)
            {
                TripManager.Refresh();
            }
            // Column 6, the seventh column, gets a width of one star, so it takes the grid's
            // remaining width. The grid must therefore have at least seven columns.
            DataGrid.Columns[6].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }

        /// <summary>
        /// A manager is created only when none exists, the application provides a parameter value
        /// manager, and that manager is non-null. An existing manager is started again rather than
        /// replaced.
        /// </summary>
        private void StartMonitoring()
        {
            if (TripManager == null && _onlineApplication is IParameterValueManagerProvider)
            {
                var parameterManager = ((IParameterValueManagerProvider)_onlineApplication).GetParameterValueManager();

                if (parameterManager != null)
                {
                    TripManager = ComponentManager.Singleton.CreateInstance<ITripManager>(ObjectGuids.Mcs.DriveTripManagerGuid);
                    if (TripManager == null)
                    {
                        // The component manager returned no instance for the trip manager Guid.
                        // The exception goes to whichever caller started monitoring:
                        // SetDeviceObject, the login handler or the Loaded handler.
                        throw new InvalidOperationException("Missing ITripManager");
                    }
                    // Initialise needs _deviceObject, which SetDeviceObject has always set by the
                    // time _onlineApplication is non-null.
                    TripManager.Initialise(_deviceObject.DeviceIdentification.Id, parameterManager);                    
                }
            }
            if (TripManager != null)
            {
                // May already be monitoring.
                TripManager.StartMonitoring();
            }
            // A manager may have just appeared, so the commands check CanExecute again and can
            // enable their buttons.
            ForceRefreshCommands();
        }

        /// <summary>
        /// A command that has not yet been created from its property has no listeners, so a null
        /// field is skipped.
        /// </summary>
        private void ForceRefreshCommands()
        {
            if (_refreshViewCommand != null)
            {
                _refreshViewCommand.ForceCanExecuteChanged();
            }

            if (_resetDriveCommand != null)
            {
                _resetDriveCommand.ForceCanExecuteChanged();
            }
        }

        private void StopMonitoring()
        {
            if (TripManager != null)
            {
                TripManager.StopMonitoring();
                // The manager is disposed and dropped, so the next start builds a fresh one
                // through the component manager and initialises it again.
                TripManager.Dispose();
                TripManager = null;
            }
            ForceRefreshCommands();
        }
        #region Commands
        private DelegateCommand<object> _resetDriveCommand;
        public ICommand ResetDriveCommand
        {
            get
            {
                // The command is created on first read and then kept, so ForceRefreshCommands
                // reaches the same instance the UI is bound to.
                return _resetDriveCommand ?? (_resetDriveCommand = new DelegateCommand<object>(ExecuteResetDrive, CanExecuteResetDrive));
            }
        }

        private DelegateCommand<object> _refreshViewCommand;
        public ICommand RefreshViewCommand
        {
            get
            {
                return _refreshViewCommand ?? (_refreshViewCommand = new DelegateCommand<object>(ExecuteRefreshView, CanExecuteRefreshView));
            }
        }

        #region Reset
        private void ExecuteResetDrive(object parameter)
        {
            // Only the string "Hardware" selects the hardware trip reset. Any other parameter,
            // including null, resets the drive, and neither does anything without a manager.
            if (parameter is string && parameter.ToString() == "Hardware")
            {
                if (TripManager != null)
                {
                    TripManager.ResetHardwareTrip();
                }
            }
            else
            {
                if (TripManager != null)
                {
                    TripManager.ResetDrive();
                }
            }
            
        }

        private bool CanExecuteResetDrive(object parameter)
        {
            // Returns true only while a trip manager exists, that is, between a successful start
            // and the next stop.
            return TripManager != null;
        }
        #endregion

        #region Refresh
        private void ExecuteRefreshView(object parameter)
        {
                if (TripManager != null)
                {
                    TripManager.Refresh();
                }
        }

        private bool CanExecuteRefreshView(object parameter)
        {
            return TripManager != null;
        }
        #endregion
        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Fired when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
