namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects
{
    using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;

    /// <summary>
    /// A class that defines a basic PLCopen parameter
    /// </summary>
    public class PLCopenParameter : IPLCopenParameter
    {
        /// <summary>Gets the menu number.</summary>
        /// <value>The menu number.</value>
        public int MenuNumber { get;  }

        /// <summary>Gets the parameter.</summary>
        /// <value>The parameter.</value>
        public int Parameter { get;  }

        /// <summary>
        /// Initializes a new instance of the <see cref="PLCopenParameter"/> class.
        /// </summary>
        /// <param name="menuNo">The menu no.</param>
        /// <param name="paramNo">The parameter no.</param>
        public PLCopenParameter(int menuNo, int paramNo)
        {
            // Both numbers are stored as given; no range is checked here.
            this.MenuNumber = menuNo;
            this.Parameter = paramNo;
        }
    }
}
