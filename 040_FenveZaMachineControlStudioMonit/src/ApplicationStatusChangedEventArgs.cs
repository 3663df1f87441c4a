using System;


namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    /// <summary>
    /// Contains data when the status of the application changed.
    /// </summary>
    public class ApplicationStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The status string.
        /// </summary>
        private string _statusString;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="statusString">The status of the application.</param>
        public ApplicationStatusChangedEventArgs(string statusString)
        {
            // The text is stored as given, with no null or empty check, so handlers may receive
            // either and must cope with both.
            _statusString = statusString;
        }

        /// <summary>
        /// Gets the status string.
        /// </summary>
        public string StatusString
        {
            get { return _statusString; }
        }
    }
}
