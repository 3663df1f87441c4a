/*
 * Decides whether a connector's logger page gets a filter, and which log entries that filter
 * shows. The factory resolves the J1939 manager or ECU connector according to the module type. It
 * creates a filter only when that connector's host parameter J1939_SHOW_LOGGER exists and reads
 * true, and otherwise returns null. The filter keeps entries from the J1939 stack or CAN bus
 * logger whose ErrorID encodes its own module type and instance. On a CAN connector it also keeps
 * stack entries with InfoID 18 whose instance matches a connector of a child device.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorJ1939.Extensions;
using PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage
{
    [TypeGuid("{538C75FB-83D0-45D8-A1E2-B9DADF163855}")]
    class LoggerPageFactory : ILoggerPageFilterFactory
    {
        public ILoggerPageFilter CreateLoggerPageFilter(IConnector connector)
        {
            ILoggerPageFilter filter = null;
            IConnector connectorToChange = null;
            long parameterID = J1939Constants.J1939_SHOW_LOGGER;

            if (connector.ModuleType == J1939Constants.MANAGER_TYPE)
            {
                connectorToChange =  J1939Helper.GetJ1939ManagerConnector(connector.GetDeviceObject());
            }
            else if (connector.ModuleType == J1939Constants.DEVICE_TYPE)
            {
                connectorToChange =  J1939Helper.GetJ1939ECUConnector(connector.GetDeviceObject());
            }

            if (connectorToChange != null && connectorToChange.HostParameterSet.Contains(parameterID) &&
            connectorToChange.HostParameterSet.GetParameter(parameterID).ReadBoolValue())
            {
                filter =  new LoggerPageFilter(connector);
            }
            return filter;
        }
    }

    class LoggerPageFilter : ILoggerPageFilter
    {
        private readonly IConnector _connector;
        private readonly uint _instance;

        private readonly uint _moduleType;

        public LoggerPageFilter(IConnector connector)
        {
            // If the connector is not an IIoProvider, module type and instance stay 0.
            _connector = connector;
            (_connector as IIoProvider)?.GetModuleAddress(out _moduleType, out _instance);
        }

        public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
        {
            bool show = false;

            if (loggerEntry != null && (loggerEntry.CmpID == J1939Constants.J1939_STACK_LOGGER_ID || loggerEntry.CmpID == J1939Constants.CANBUS_LOGGER_ID))
            {
                // ErrorID packs the module type in its low 16 bits and the instance in its high 16
                // bits; for example 0x00030010 gives type 0x10 and instance 3.
                uint type = loggerEntry.ErrorID & 0xFFFFu;
                uint instance = loggerEntry.ErrorID >> 16;

                show = (type == _moduleType) && (instance == _instance);

                if (type != _moduleType && (J1939Constants.CAN_TYPE.Equals(_moduleType)) && (loggerEntry.CmpID == J1939Constants.J1939_STACK_LOGGER_ID) && (loggerEntry.InfoID == 18))
                {
                    foreach (IDeviceManagerInfo member in APEnvironment.DeviceMgr.GetChildDevices(_connector))
                    {
                        uint memberInstance = 0;
                        foreach (IConnector deviceConnector in member.FindConnectors((int)type))
                        {
                            uint moduleType = 0;
                            (deviceConnector as IIoProvider)?.GetModuleAddress(out moduleType, out memberInstance);

                            if (memberInstance == instance)
                            {
                                show = true;
                                // This break only leaves the connector loop; the check below ends
                                // the device loop as well.
                                break;
                            }
                        }

                        if (show)
                        {
                            break;
                        }
                    }
                }
            }

            return show;
        }
    }
}
