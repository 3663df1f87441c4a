namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor
{
    /// <summary>
    /// Values of the axis controller's API that the monitor compares with (see MonitoringHelper.GetControllerState).
    /// </summary>
    public static class AxisApiConstants
    {
        public enum ControllerState
        {
            InErrorState = -1,
            ControlEnabled = 3,
        }
    }
}
