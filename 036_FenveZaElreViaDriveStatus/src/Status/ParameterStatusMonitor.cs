using System.ComponentModel;
using System.Linq;
using FenveZa.CommsServer;

namespace FenveZa.ElreVia.DriveStatus.Status {

    public enum StatusIndicator {Solid, Blink}
    public enum StatusColor {Green, Red}

    /// <summary>
    /// Describes one monitored drive value: its caption, its steady or blinking display, its
    /// colour, and its live on/off state. Property changes are reported so bound lights can follow
    /// them.
    /// </summary>
    public class ParameterStatusMonitor : INotifyPropertyChanged {
        #region Public Properties
        /// <summary>
        /// Caption to be associated with the monitor
        /// </summary>
        public string Caption { get; private set; }
        /// <summary>
        /// Type of LED animation
        /// </summary>
        public StatusIndicator StatusIndicator { get; private set; }
        /// <summary>
        /// Status color
        /// </summary>
        public StatusColor StatusColor { get; private set; }
        /// <summary>
        /// The parameter to be monitored
        /// </summary>
        public ParameterID Parameter { get; private set; }

        /// <summary>
        /// <c>true</c> if the parameter is being monitored.
        /// </summary>
        public bool IsMonitoring {
            get { return _isMonitoring; }
            // Notification is raised on every assignment, even when the value is unchanged.
            set { _isMonitoring = value;
                RaisePropertyChanged("IsMonitoring");
            }
        }

        /// <summary>
        /// The state (<c>true </c> or <c>false</c>) of the parameter value.
        /// </summary>
        public bool State {
            // Inversion is applied only when the state is read; the raw value is stored, so
            // toggling IsInverted flips the reported state without a change event.
            get { return IsInverted ? !_state : _state; }
            set {
                // Notification is raised only when the raw value changes, so repeated identical
                // readings from the device cause no redraws.
                if (_state != value) {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// <c>True</c> if the parameter state is inverted from the parameter value
        /// </summary>
        public bool IsInverted { get; set; }
        #endregion

        #region Private Members
        private bool _isMonitoring;
        private bool _state;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Default constructor for the ParameterStatusMonitor class
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="action"></param>
        /// <param name="parameter"></param>
        /// <param name="color"></param>
        public ParameterStatusMonitor(string caption, StatusIndicator action, ParameterID parameter, StatusColor color) {
            // A null parameter marks a monitor that has no drive value behind it.
            Caption = caption;
            StatusIndicator = action;
            Parameter = parameter;
            StatusColor = color;
        }
        #endregion



        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
        #endregion
    }
}
