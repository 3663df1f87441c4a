using System;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitoring
{
    /// <summary>
    /// Interface defining the view of the PLCopenAxisMonitor user control
    /// </summary>
    public interface IPLCopenAxisMonitorView
    {
        /// <summary>
        /// Interface defining a method for initialising the window to either a server or local server axis. 
        /// Server axis that are visible outside the controller are front-end only, whereas local axis are 
        /// special cases of server axis that are part of application built on the controller
        /// </summary>
        /// <param name="deviceId">The ID of the device that is to be selected and initialised</param>
        void ChangeSelectedDevice(Guid deviceId);

        /// <summary>
        /// Used to activate monitoring when the device and hence settings change because the monitor has been re-opened, 
        /// or the user has clicked somewhere on the window to show information for that axis - otherwise this occurs next time
        /// the device is complied and so on, and nominally the motion structure in the controller runs
        /// </summary>
        void ActivateMonitoring();
    }
}
