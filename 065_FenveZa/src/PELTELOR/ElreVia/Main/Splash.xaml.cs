/*
 * A WPF splash window that reports startup progress through bindable properties. The window is its
 * own DataContext, and each property raises PropertyChanged only when its value really changes, so
 * bindings refresh without extra notifications. Callers drive it through SetStatusInfo, which
 * updates the component text, profile name and job counts together. The window can be dragged with
 * the left mouse button and exposes a canary-mode visibility taken from the environment flag.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

using FenveZa.MachineControlStudio.Common;

namespace PELTELOR.ElreVia.Main
{
    /// <summary>
    /// Interaction logic for Splash.xaml
    /// </summary>
    public partial class Splash : Window, INotifyPropertyChanged
    {
        private string _loadingComponent;
        private double _totalJobs;
        private double _progress;
        private string _appName;
        private Visibility _canaryModeEnabled;

        public string LoadingComponent
        {
            get { return _loadingComponent; }
            private set
            {
                if (_loadingComponent != value)
                {
                    _loadingComponent = value;
                    RaisePropertyChanged("LoadingComponent");
                }
            }
        }

        public string AppName
        {
            get { return _appName; }

            private set
            {
                if(_appName != value)
                {
                    _appName = value;
                    RaisePropertyChanged("AppName");
                }
            }
        }

        /// <summary>
        /// Progress and TotalJobs are doubles, so the integer counts from SetStatusInfo convert
        /// directly, for example 3 completed of 10.
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            private set
            {
                if(_progress != value)
                {
                    _progress = value;
                    RaisePropertyChanged("Progress");
                }
            }
        }

        public double TotalJobs
        {
            get { return _totalJobs; }
            private set
            {
                if (_totalJobs != value)
                {
                    _totalJobs = value;
                    RaisePropertyChanged("TotalJobs");
                }
            }
        }

        public Visibility CanaryModeEnabled
        {
            get { return _canaryModeEnabled; }
            set 
            {
                if (_canaryModeEnabled == value)
                    return;

                _canaryModeEnabled = value;
                RaisePropertyChanged("CanaryModeEnabled");
            }
        }

        public Splash()
        {
            InitializeComponent();

            DataContext = this;

            MouseDown += OnMouseDown;

            // Set once at construction from the environment flag; Collapsed removes the element
            // from layout rather than only hiding it.
            CanaryModeEnabled = APEnvironment.InCanaryMode ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is valid only while the left button is down, so presses of other buttons
            // are ignored.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a subscriber removing itself between the null
            // check and the call cannot cause a null reference.
            var handler = PropertyChanged;
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        internal void SetStatusInfo(string stProfile, string stCurrentJob, int nCompletedJobs, int nTotalJobs)
        {
            // For example, stCurrentJob "Core" gives "Loading component...Core"; TotalJobs is set
            // before Progress, so a bound bar sees the new maximum before the new value.
            LoadingComponent = string.Format("Loading component...{0}", stCurrentJob);
            AppName = stProfile;
            TotalJobs = nTotalJobs;
            Progress = nCompletedJobs;
        }        
    }
}
