/*
 * Wraps a device-object module as a script-facing I/O module. It copies the module's name,
 * description and object GUID at construction, along with the caller-supplied index. It then
 * derives the channel type and channel count once, by scanning the module's connectors for the
 * first child connector of module type OUTPUT_VARIABLE_17SIGNED and reading two of that
 * connector's host parameters.
 */
using System;
using FenveZa.OfflineCyclicDataInterfaces.Python.Devices;
using _3S.ElreVia.DeviceObject;
using FenveZa.OfflineCyclicDataInterfaces.Python;
using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Python.Devices
{
    public class ScriptIoModule : IScriptIoModule
    {
        public ScriptIoModule(IScriptExecutor4 executor, IDeviceObject module, int index)
        {
            _executor = executor;

            Name = ((IObject)module).MetaObject.Name;
            Description = module.DeviceInfo.Description;
            DeviceId = ((IObject)module).MetaObject.ObjectGuid;
            Index = index;

            SetTypeAndChannelsFromModuleClass(module.Connectors);
        }

        #region interface implementations

        public string Name { get; }

        public string[] Type { get; private set; }

        public int Channels { get; set; }

        public string Description { get; }

        public Guid DeviceId { get; }

        public int Index { get; }

        /// <summary>
        /// D2 pads Index to at least two digits after the fixed "0x22" prefix: Index 5 gives
        /// "0x2205", Index 123 gives "0x22123".
        /// </summary>
        public string IndexString => string.Format("0x22{0:D2}", Index);

        #endregion

        #region private

        private IScriptExecutor4 _executor;

        #region private methods

        private void SetTypeAndChannelsFromModuleClass(IConnectorCollection moduleConnectors)
        {
            foreach (IConnector connector in moduleConnectors)
            {
                // Only the first matching child connector is used, because both paths below return
                // and later connectors are never examined.
                if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == OUTPUT_VARIABLE_17SIGNED)
                {
                    // Parameter 1001 holds the channel description; single quotes are stripped
                    // only from its ends, so 'DI' becomes DI.
                    string channelDescr = ((IDataElement)connector.HostParameterSet.GetParameter(1001L)).Value.Trim(new char[] { '\'' });
                    int numOfChannels;

                    if (channelDescr.Length == CHANNEL_DESCRIPTION_LENGTH)
                        if (int.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(1002L)).Value, out numOfChannels))
                        {
                            Type = new String[]{
                                        channelDescr[0] == DIGITAL_CHANNELTYPE_ID ? Identifiers.DigitalIdent : Identifiers.AnalogIdent,
                                        channelDescr[1] == INPUT_CHANNELDIRECTION_ID ? Identifiers.IN : Identifiers.OUT };
                            Channels = numOfChannels;

                            return;
                        }

                    // Reached when the description is not exactly two characters or parameter 1002
                    // is not an integer; the channel count is then zero.
                    Channels = 0;

                    return;
                }
            }
        }

        #endregion

        #region constant

        private const int OUTPUT_VARIABLE_17SIGNED = 42007;

        private const int CHANNEL_DESCRIPTION_LENGTH = 2;
        private const char DIGITAL_CHANNELTYPE_ID = 'D';
        private const char INPUT_CHANNELDIRECTION_ID = 'I';

        #endregion

        #endregion
    }
}
