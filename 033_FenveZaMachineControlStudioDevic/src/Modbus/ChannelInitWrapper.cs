using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster.Modbus
{
    /// <summary>
    /// Wraps one default-value row. DefaultValue, FunctionCode and the write fields are read from
    /// the parameter on every access.
    /// </summary>
    class ChannelInitWrapper
    {
        private ParameterWrapper _parameter;

        /// <summary>
        /// Creates a new channel init instance.
        /// </summary>
        public ChannelInitWrapper(ParameterWrapper parameter, bool readOnly, uint line)
        {
            _parameter = parameter;
            this.ReadOnly = readOnly;
            this.Line = line;
        }

        /// <summary>
        /// Gets the comment entered by the user.
        /// </summary>
        public string Comment { get { return _parameter.Parameter.UserComment; } }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public ushort DefaultValue { get { return _parameter.ReadNumberValue<ushort>("InitValue"); } }

        /// <summary>
        /// Gets the function code.
        /// </summary>
        public FunctionCode FunctionCode { get { return (FunctionCode)_parameter.ReadNumberValue<ushort>(Constants.SUBPARAM_NAME_FUNCTIONCODE); } }

        /// <summary>
        /// Gets the number of the line this element was defined in 'MODBUSMASTER'. This value is dependent on how many ChannelInitWrappers were created.
        /// </summary>
        public uint Line { get; }

        /// <summary>
        /// Gets the name of the channel.
        /// </summary>
        public string Name { get { return _parameter.Parameter.VisibleName; } }

        /// <summary>
        /// Gets whether the element is read only.
        /// </summary>
        public bool ReadOnly { get; }

        /// <summary>
        /// Gets the write count of the channel.
        /// </summary>
        public ushort WriteLength { get { return _parameter.ReadNumberValue<ushort>(Constants.SUBPARAM_NAME_WRITE_LENGTH); } }

        /// <summary>
        /// The Modbus write offset.
        /// </summary>
        public ushort WriteOffset { get { return _parameter.ReadNumberValue<ushort>(Constants.SUBPARAM_NAME_WRITE_OFFSET); } }

        /// <summary>
        /// Gets the channel with the specified index.
        /// </summary>
        public static ChannelInitWrapper FromConnector(IConnector conn, uint index)
        {
            // Init rows sit at consecutive ids starting at PARAM_ID_DEFAULTVALUES, so index 0
            // reads id 7100 and index 3 reads id 7103.
            ParameterWrapper param = new ParameterWrapper(conn.HostParameterSet.GetParameter(Constants.PARAM_ID_DEFAULTVALUES + index));
            if (param.Exists)
            {
                // Line is one-based while index is zero-based: index 0 becomes line 1. Elements
                // found here are never read-only.
                return new ChannelInitWrapper(param, false, index + 1);
            }

            // A missing id yields null, so a caller scanning indexes can stop or skip there.
            return null;
        }
    }
}
