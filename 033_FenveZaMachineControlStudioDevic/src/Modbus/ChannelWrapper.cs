using System;

using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster.Modbus
{
    /// <summary>
    /// Thin view over one channel parameter. Every property reads the parameter set live on each
    /// access, so values reflect the current configuration rather than a snapshot taken at
    /// construction.
    /// </summary>
    class ChannelWrapper
    {
        private ParameterWrapper _parameter;

        /// <summary>
        /// Creates a new channel instance.
        /// </summary>
        public ChannelWrapper(ParameterWrapper parameter, uint parameterId)
        {
            // A null wrapper is rejected here because every property dereferences it; the wrapped
            // parameter itself is not checked, so FromConnector filters missing parameters first.
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            _parameter = parameter;
            // The id is kept separately because the wrapped data element does not expose the id it
            // was looked up by.
            this.ParameterId = parameterId;
        }

        /// <summary>
        /// Gets the comment entered by the user.
        /// </summary>
        public string Comment { get { return _parameter.Parameter.UserComment; } }

        /// <summary>
        /// Gets the cycle time of the channel.
        /// </summary>
        public uint CycleTime { get { return _parameter.ReadNumberValue<uint>(Constants.SUBPARAM_NAME_CYCLETIME); } }

        /// <summary>
        /// Gets the function code.
        /// </summary>
        public FunctionCode FunctionCode { get { return (FunctionCode)_parameter.ReadNumberValue<ushort>(Constants.SUBPARAM_NAME_FUNCTIONCODE); } }

        /// <summary>
        /// Gets whether the value of the previous cycle should be kept when an error occurs.
        /// </summary>
        public bool KeepLastValue { get { return _parameter.ReadBooleanValue(Constants.SUBPARAM_NAME_ERROR_HANDLING); } }

        /// <summary>
        /// Gets the name of the channel.
        /// </summary>
        public string Name { get { return _parameter.Parameter.VisibleName; } }

        /// <summary>
        /// Gets the parameter ID of the channel.
        /// </summary>
        public uint ParameterId { get; }

        /// <summary>
        /// Gets the read count of the channel.
        /// </summary>
        public ushort ReadLength { get { return _parameter.ReadNumberValue<ushort>(Constants.SUBPARAM_NAME_READ_LENGTH); } }

        /// <summary>
        /// Gets the Modbus offset of the channel.
        /// </summary>
        public ushort ReadOffset { get { return _parameter.ReadNumberValue<ushort>(Constants.SUBPARAM_NAME_READ_OFFSET); } }

        /// <summary>
        /// Gets the trigger type of the channel.
        /// </summary>
        public TriggerType TriggerType { get { return (TriggerType)_parameter.ReadNumberValue<byte>(Constants.SUBPARAM_NAME_TRIGGER); } }

        /// <summary>
        /// Gets the write count of the channel.
        /// </summary>
        public ushort WriteLength { get { return _parameter.ReadNumberValue<ushort>(Constants.SUBPARAM_NAME_WRITE_LENGTH); } }

        /// <summary>
        /// Gets the Modbus offset of the channel.
        /// </summary>
        public ushort WriteOffset { get { return _parameter.ReadNumberValue<ushort>(Constants.SUBPARAM_NAME_WRITE_OFFSET); } }

        /// <summary>
        /// Gets the channel with the specified parameter ID.
        /// </summary>
        public static ChannelWrapper FromConnector(IConnector conn, uint paramId)
        {
            // GetParameter may return null for an unknown id; the wrapper is built either way and
            // Exists decides, so callers must handle a null result for ids with no channel.
            ParameterWrapper param = new ParameterWrapper(conn.HostParameterSet.GetParameter(paramId));
            if (param.Exists)
            {
                return new ChannelWrapper(param, paramId);
            }

            // Null, not an exception, signals that no channel is configured under this id.
            return null;
        }
    }
}
