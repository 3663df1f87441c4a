namespace FenveZa.TestAutomation.ServiceInfo
{
    /// <summary>
    /// Represents connection information for a service
    /// </summary>
    internal class ServiceInfo
    {
        #region Properties

        /// <summary>
        /// Gets the name of the computer.
        /// </summary>
        /// <value>
        /// The name of the computer.
        /// </value>
        internal string ComputerName { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The computer name is used unchanged as the host part of a net.tcp address, so it may
        /// also carry a port, such as build01:8080.
        /// </summary>
        internal ServiceInfo(string computername)
        {
            ComputerName = computername;
        }

        #endregion
    }
}
