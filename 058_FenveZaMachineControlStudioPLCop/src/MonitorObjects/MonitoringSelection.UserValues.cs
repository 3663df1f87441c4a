using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects
{
    public partial class MonitoringSelection
    {
        /// <summary>
        /// The display scaling and units of the device, from its decimal places and user units host
        /// parameters, as the view reads them on a change (decimal places that do not parse: 0).
        /// </summary>
        private static IPLCopenUserValues GetPLCopenUserValues(IDeviceObject device)
        {
            short.TryParse(MonitoringHelper.GetHostParameterValue(device, 450000002L), out short decimalPlaces);
            return new PLCopenUserValues(decimalPlaces, MonitoringHelper.GetHostParameterValue(device, 450000000L));
        }
    }
}
