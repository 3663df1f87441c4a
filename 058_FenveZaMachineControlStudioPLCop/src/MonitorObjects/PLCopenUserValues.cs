using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects
{
    /// <summary>
    /// A class containing user defined values for manipulation of PLCopen parameters.
    /// </summary>
    public class PLCopenUserValues : IPLCopenUserValues
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="PLCopenUserValues"/> class.
        /// </summary>
        /// <param name="decimalPlaces">Units parameter value <see cref="ParamIDs.ParamAMCDecimalPlaces"/>.</param>
        /// <param name="userUnits">Units parameter value <see cref="ParamIDs.ParamAMCUserDefUnits"/>.</param>
        public PLCopenUserValues(short decimalPlaces, string userUnits)
        {
            // Stored as given; no range check on the decimal places.
            DecimalPlaces = decimalPlaces;
            UserUnits = userUnits;
        }

        /// <summary>
        /// Gets or sets the decimal places.
        /// </summary>
        public short DecimalPlaces { get; set; }

        /// <summary>
        /// Gets or sets the user unit value.
        /// </summary>
        public string UserUnits { get; set; }
    }
}
