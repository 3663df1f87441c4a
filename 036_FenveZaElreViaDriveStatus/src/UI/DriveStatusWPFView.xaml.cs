/*
 * Shows a live list of parameter status monitors for a drive device, with the view itself as the
 * binding source. SetDeviceObject finds the device's online application once and loads the monitor
 * list for the device's Id. It also hooks login and logout, so monitoring follows the
 * application's login state, and unloading the control stops it as well. ParameterStatusManager
 * holds the monitors; the view only tells it when to start with a parameter value manager and when
 * to stop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.DriveStatus.Status;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.DriveStatus.UI
{
    /// <summary> 
    /// Interaction logic for DriveStatusView.xaml 
    /// </summary>
    public partial class DriveStatusWPFView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by SetDeviceObject until an application is found; later calls leave the view bound
        /// to this device.
        /// </summary>
        private IDeviceObject _deviceObject;
        /// <summary>
        /// This stays null until an application matching the device is found. Once it is set, later
        /// SetDeviceObject calls return without doing anything.
        /// </summary>
        private IOnlineApplication _onlineApplication;
        private readonly ParameterStatusManager _statusManager;
        

        /// <summary>
        /// This reads through to the manager on every get, so bindings pick up the manager's
        /// current list only when a change notification tells them to read it again.
        /// </summary>
        public List<ParameterStatusMonitor> Monitors { get { return _statusManager.Monitors; } }


        public DriveStatusWPFView()
        {
            InitializeComponent();
            // The view is its own binding source, so XAML bindings such as Monitors resolve
            // against these properties.
            DataContext = this;
            _statusManager = new ParameterStatusManager();          
        }

        /// <summary>
        /// The first device with an application wins, so login and logout handlers are attached only once per view.
        /// </summary>
        internal void SetDeviceObject(IDeviceObject deviceObject)
        {
            if (_onlineApplication == null)
            {
                _deviceObject = deviceObject;
                               
                // If no application object is found below the device, the method ends with
                // _onlineApplication still null, so a later call tries again.
                var applicationObjects = _deviceObject.FindAllObjectsBelow<IApplicationObject>();
               
                if (applicationObjects != null && applicationObjects.Count() > 0)
                {
                    // Only the application whose DeviceGuid equals this device's object Guid
                    // counts; other applications below the device are ignored.
                    var applicationObject = applicationObjects.Where(ao => ao.DeviceGuid == _deviceObject.MetaObject.ObjectGuid).FirstOrDefault();
                    if (applicationObject == null)
                        return; // may not have been compiled

                    _onlineApplication = SystemInstances.OnlineMgr.GetApplication(applicationObject.ApplicationGuid);

                    _onlineApplication.AfterApplicationLogin += OnAfterApplicationLogin;
                    _onlineApplication.AfterApplicationLogout += OnAfterApplicationLogout;
                    // Monitors are loaded by the device identification Id. The notification that
                    // follows makes bindings read Monitors again.
                    _statusManager.Load(_deviceObject.DeviceIdentification.Id);


                    RaisePropertyChanged("Monitors");

                    // For an application that is already logged in, the login event has already
                    // gone by, so monitoring starts here instead of waiting for it.
                    if (_onlineApplication.IsLoggedIn)
                    {
                        StartMonitoring();
                    }
                }

            }
        }

        private void StopMonitoring()
        {
            _statusManager.StopMonitor();
        }

        private void StartMonitoring()
        {
            try
            {
                // Nothing starts when the online application provides no parameter value manager.
                // Any exception from getting the manager or starting the monitor is swallowed,
                // which leaves the view without live values.
                if (_onlineApplication is IParameterValueManagerProvider)
                {
                    var parameterManager = ((IParameterValueManagerProvider)_onlineApplication).GetParameterValueManager();
                    _statusManager.Monitor(parameterManager);

                }
            }
            catch { }
        }

        void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            StopMonitoring();
        }

        void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            StartMonitoring();
        }

        /// <summary>
        /// Unloading stops monitoring but leaves the login and logout handlers attached, so a later
        /// login starts monitoring again.
        /// </summary>
        private void OnUserControlUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            StopMonitoring();
        }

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
