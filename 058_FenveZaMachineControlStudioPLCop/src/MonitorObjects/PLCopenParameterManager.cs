using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects
{
    /// <summary>
    /// A class containing methods for the creation and control of a monitoring management system for PLCopen axis monitoring.
    /// </summary>
    public class PLCopenParameterManager : IPLCopenParameterManager
    {
        private IPAddress _hostIp;
        private Timer _hostMonitorTimer;
        private Ping _pinger = new Ping();
        private bool _commsState;

        private const int pingerTimeout = 500; // Max time in ms to wait for a ping response.
        private const int hostMonitorInterval = 1000; // In milliseconds.

        /// <summary>
        /// Initialises a new instance of the <see cref="PLCopenParameterManager"/> class.
        /// </summary>
        /// <param name="monitoringSelection">The selected devices to monitor.</param>
        public PLCopenParameterManager(IMonitoringSelection monitoringSelection)
        {
            // The list exists even when no selection is given, so callers can enumerate it without
            // a null check.
            Parameters = new List<IPLCopenParameter>();

            // With no selection the timer never starts, ParameterManager stays null and CommsState
            // stays false.
            if (monitoringSelection == null)
            {
                return;
            }

            // Only this address type gives a host IP; otherwise _hostIp stays null and every ping
            // check reports false.
            if (monitoringSelection.MCiParent.CommunicationSettings.Address is ICTDeviceAddress deviceAddress)
            {
                _hostIp = deviceAddress.InterfaceAddress;
            }

            // Due time 0 runs the first ping check at once, then every second on a thread-pool
            // thread.
            _hostMonitorTimer = new Timer(MonitorTimerTick, null, 0, hostMonitorInterval);
            ParameterManager = MonitoringHelper.GetDeviceParameterValueManager(monitoringSelection.MCiParent);

            // Without a parameter value manager nothing is registered, but the ping timer still
            // runs.
            if (ParameterManager != null)
            {
                AddParametersFromMonitoringSelection(monitoringSelection);
            }
        }

        /// <summary>
        /// Occurs when the boolean value of Host Connection Status is changed.
        /// </summary>
        public event EventHandler CommsStateChanged;

        /// <summary>
        /// Gets the comms interface for the parameter monitoring.
        /// </summary>
        public IParameterValueManager ParameterManager { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the host is connected to the device.
        /// </summary>
        public bool CommsState
        {
            get => _commsState;
            set
            {
                // Setting the same value raises no event, so listeners see only real connection
                // changes.
                if (_commsState == value)
                {
                    return;
                }

                _commsState = value;
                // Raised on whatever thread set the value, which is a thread-pool thread when it
                // comes from the ping check; UI handlers must marshal.
                OnCommsStateChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Gets a list of parameters that are being monitored.
        /// </summary>
        public List<IPLCopenParameter> Parameters { get; }

        /// <summary>
        /// Gets or sets a value indicating whether parameter monotiring is active.
        /// </summary>
        public bool MonitoringActive { get; set; }

        /// <summary>
        /// Adds or removes a <see cref="IPLCopenParameter"/>.
        /// </summary>
        /// <param name="menu">Parameter Menu.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="remove">If set to <c>true</c> then the parameter will be removed from monitoring.
        /// Otherwise the paramter will be remotely monitored.</param>
        public void AddRemoveParameter(int menu, int parameter, bool remove)
        {
            if (remove)
            {
                // The remote monitor is removed even when the parameter is not in the local list.
                ParameterManager?.RemoveParameterValueMonitor(menu, parameter);

                // Only the first match is removed; if the same menu and parameter were added
                // twice, one copy stays.
                if (Parameters.FirstOrDefault(p => p.MenuNumber == menu && p.Parameter == parameter) is IPLCopenParameter plCopenParameter)
                {
                    Parameters.Remove(plCopenParameter);
                    return;
                }
            }
            else
            {
                ParameterManager?.AddParameterValueMonitor(menu, parameter, false);
                // No duplicate check: adding an existing menu and parameter appends a second
                // entry.
                Parameters.Add(new PLCopenParameter(menu, parameter));
            }
        }

        /// <summary>
        /// Adds or removes a <see cref="IEnumerable{IPLCopenParameter}"/>.
        /// </summary>
        /// <param name="plCopenParameterCollection">A collection of parameters that are either being monitored or not.</param>
        /// <param name="remove">If set to <c>true</c> then the paramter will be removed from monitoring. Otherwise the paramter will be remotely monitored.</param>
        public void AddRemoveParameters(IEnumerable<IPLCopenParameter> plCopenParameterCollection, bool remove)
        {
            // Each item goes through AddRemoveParameter, so the same duplicate and missing-item
            // rules apply.
            foreach (var param in plCopenParameterCollection)
            {
                AddRemoveParameter(param.MenuNumber, param.Parameter, remove);
            }
        }

        /// <summary>
        /// Method to reinitialise the parameter manager for a new device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>True</c> if the parameter manager is successfully initialised
        /// against the device, otherwise <c>false</c>.</returns>
        public bool ReInitialiseForDevice(IDeviceObject device)
        {
            if (device.CommunicationSettings.Address is ICTDeviceAddress settingAddress)
            {
                // The IP is updated before initialisation, so pings target the new device even if
                // initialisation fails.
                _hostIp = settingAddress.InterfaceAddress;
                CommsAddress address = settingAddress.CreateCommsAddress();
                Protocol protocol = settingAddress.CreateCommsProtocol();
                // If either address or protocol cannot be created, the manager is left as it was
                // and its current IsInitialised state is returned.
                if (address != null && protocol != null)
                {
                    ParameterManager?.Initialise(protocol, address);
                }

                // Returns false when there is no parameter manager.
                return ParameterManager?.IsInitialised ?? false;
            }

            return false;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting managed and unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The timer is stopped first so no further ping checks start while the manager is
            // being disposed.
            _hostMonitorTimer?.Dispose();
            ParameterManager?.Dispose();
        }

        /// <summary>
        /// Host monitor timer callback method.
        /// </summary>
        /// <param name="state">Timer state.</param>
        private void MonitorTimerTick(object state)
        {
            // The ping runs on a separate task, so ticks do not wait for it; with a 500 ms timeout
            // and a 1000 ms interval a slow ping can overlap the next tick.
            Task.Run(() => CommsState = CheckHostConnection());
        }

        /// <summary>
        /// Adds the parameters from <see cref="IMonitoringSelection"/>.
        /// </summary>
        /// <param name="selection">Device selection <see cref="IMonitoringSelection"/>.</param>
        private void AddParametersFromMonitoringSelection(IMonitoringSelection selection)
        {
            // A collection gets only the basic parameters of each device, while a single axis also
            // gets the detail set.
            if (selection.IsCollection)
            {
                if (selection.MonitoredPLCopenDevices != null)
                {
                    foreach (var device in selection.MonitoredPLCopenDevices)
                    {
                        var parameters = GetBasicParametersForDevice(device.DeviceType);
                        foreach (var paramId in parameters)
                        {
                            // The manager is non-null here, as the constructor only calls this
                            // method when ParameterManager is set.
                            ParameterManager.AddParameterValueMonitor(device.MenuNumber, paramId, false);
                            Parameters.Add(new PLCopenParameter(device.MenuNumber, paramId));
                        }
                    }
                }
            }
            else
            {
                var axisMenu = selection.SelectedAxisDevice.MenuNumber;
                var devParams = GetBasicParametersForDevice(selection.SelectedAxisDevice.DeviceType);
                foreach (var paramId in devParams)
                {
                    ParameterManager.AddParameterValueMonitor(axisMenu, paramId, false);
                    Parameters.Add(new PLCopenParameter(axisMenu, paramId));
                }

                // The detail set repeats AxisBasicParams, so those parameters are added to
                // Parameters twice for a single axis.
                var detailParams = GetDetailParametersForDevice(selection.SelectedAxisDevice.DeviceType);
                foreach (var paramId in detailParams)
                {
                    ParameterManager.AddParameterValueMonitor(axisMenu, paramId, false);
                    Parameters.Add(new PLCopenParameter(axisMenu, paramId));
                }
            }

            // The application status parameter is monitored remotely but not added to Parameters,
            // so AddRemoveParameter cannot find it for removal.
            ParameterManager.AddParameterValueMonitor(MonitoringHelper.AppStatusParam.MenuNumber, MonitoringHelper.AppStatusParam.Parameter, false);
        }

        /// <summary>
        /// Gets an array of relevant basic/enhanced paramaters for a device .
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <returns>An array of relevant parameters.</returns>
        private int[] GetBasicParametersForDevice(MonitoredPLCopenDeviceType deviceType)
        {
            switch (deviceType)
            {
                case MonitoredPLCopenDeviceType.Controller:
                    return MonitoringHelper.ControllerBasicParams;
                case MonitoredPLCopenDeviceType.LocalAxis:
                case MonitoredPLCopenDeviceType.RemoteAxis:
                    return MonitoringHelper.AxisBasicParams;
                default:
                    // Unknown device types monitor nothing instead of throwing.
                    return new int[] { };
            }
        }

        /// <summary>
        /// Gets an array of relevant detailed paramaters for a device.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <returns>An array of relevant parameters.</returns>
        private int[] GetDetailParametersForDevice(MonitoredPLCopenDeviceType deviceType)
        {
            if (deviceType == MonitoredPLCopenDeviceType.RemoteAxis)
            {
                // The detail list includes the basic axis parameters ahead of the remote-specific
                // ones.
                return MonitoringHelper.AxisBasicParams.Concat(MonitoringHelper.RemoteAxisDetailParams).ToArray();
            }

            if (deviceType == MonitoredPLCopenDeviceType.LocalAxis)
            {
                return MonitoringHelper.AxisBasicParams.Concat(MonitoringHelper.LocalAxisDetailParams).ToArray();
            }

            return new int[] { };
        }

        /// <summary>
        /// Checks whether the host has access to the device via ping.
        /// </summary>
        /// <returns>True if the host can contact the device.</returns>
        private bool CheckHostConnection()
        {
            // An unset or "any" address cannot be pinged, so it counts as not connected.
            if (_hostIp != null && _hostIp != IPAddress.Any)
            {
                // Send blocks for up to pingerTimeout ms; a timeout gives a non-success status and
                // so false.
                try
                {
                    var reply = _pinger.Send(_hostIp, pingerTimeout);
                    return reply.Status == IPStatus.Success;
                }
                catch (PingException)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Raises the <see cref="CommsStateChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnCommsStateChanged(EventArgs e)
        {
            CommsStateChanged?.Invoke(this, e);
        }
    }
}
