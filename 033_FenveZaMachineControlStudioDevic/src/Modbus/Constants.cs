namespace FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster.Modbus
{
    /// <summary>
    /// This is the abstract base class for constants.
    /// </summary>
    public abstract class Constants
    {
        /// <summary>
        /// 1200 Bit/s
        /// </summary>
        public static readonly string BAUDRATE_1200 = "1200";

        /// <summary>
        /// 2400 Bit/s
        /// </summary>
        public static readonly string BAUDRATE_2400 = "2400";

        /// <summary>
        /// 4800 Bit/s
        /// </summary>
        public static readonly string BAUDRATE_4800 = "4800";

        /// <summary>
        /// 9600 Bit/s
        /// </summary>
        public static readonly string BAUDRATE_9600 = "9600";

        /// <summary>
        /// 19200 Bit/s
        /// </summary>
        public static readonly string BAUDRATE_19200 = "19200";

        /// <summary>
        /// 56000 Bit/s
        /// </summary>
        public static readonly string BAUDRATE_56000 = "56000";

        /// <summary>
        /// 115000 Bit/s
        /// </summary>
        public static readonly string BAUDRATE_115000 = "115000";

        /// <summary>
        /// Coils; Discrete outputs for input and output (read and write access): 1 bit.
        /// </summary>
        public static readonly string COILS_RW = "Coils";

        /// <summary>
        /// Holding registers; Analog outputs for input and output (read and write access): 16 Bit
        /// </summary>
        public static readonly string HOLDING_ANALOG_RW = "Holding Registers";

        /// <summary>
        /// Input registers; Analog inputs (read access only) : 16 Bit
        /// </summary>
        public static readonly string INPUT_ANALOG_R = "Input Registers";

        /// <summary>
        /// Discretes inputs; Discrete inputs (read access only) : 1 bit
        /// </summary>
        public static readonly string INPUT_DISCRETE_R = "Discretes Input";

        /// <summary>
        /// German
        /// </summary>
        public static readonly string LANG_DE = "de-de";

        /// <summary>
        /// English
        /// </summary>
        public static readonly string LANG_EN = "en-en";

        /// <summary>
        /// The maximum number of channels.
        /// </summary>
        public static readonly uint MAX_CHANNELS = 10;

        /// <summary>
        /// The maximum defined line in 'MODBUSMASTER'. This value is dependent on how many ChannelInitWrappers were created.
        /// </summary>
        public static readonly int MAX_INITS = 20;

        /// <summary>
        /// Device type of the Modbus TCP master
        /// </summary>
        public static readonly int MODBUS_TCP_MASTER_TYPE = 88;

        /// <summary>
        /// Device type of the Modbus TCP slave
        /// </summary>
        public static readonly int MODBUS_TCP_SLAVE_TYPE = 89;

        /// <summary>
        /// Device type of the ModbusMaster on serial line 1 of the M238
        /// </summary>
        public static readonly int MODBUSMASTER_M238_SL1_TYPE = 40101;

        /// <summary>
        /// Device type of the ModbusMaster on serial line 2 of the M238
        /// </summary>
        public static readonly int MODBUSMASTER_M238_SL2_TYPE = 40102;
        
        /// <summary>
        /// Device type of ModbusMaster 
        /// </summary>
        public static readonly int MODBUSMASTER_TYPE = 90;

        /// <summary>
        /// Device type of ModbusSlave 
        /// </summary>
        public static readonly int MODBUSSLAVE_TYPE = 91;
        
        /// <summary>
        /// Device type of MODBUSPORT in ModbusMaster
        /// </summary>
        public static readonly int MODBUSPORT_TYPE = 92;

        /// <summary>
        /// Explanation of the 'COMPORT' content in a ModbusMaster.
        /// </summary>
        public static readonly string PARAM_DESCRIPTION_COMPORT = "COM port number to use for the serial communication";

        /// <summary>
        /// Explanation of the 'BAUDRATE' content in a ModbusMaster.
        /// </summary>
        public static readonly string PARAM_DESCRIPTION_BAUDRATE = "Baudrate of the serial line";

        /// <summary>
        /// Explanation of the 'DATABITS' content in a ModbusMaster.
        /// </summary>
        public static readonly string PARAM_DESCRIPTION_DATABITS = "Number of data bits";

        /// <summary>
        /// Explanation of the 'FUNCTIONSUPPORT' content in a ModbusMaster.
        /// </summary>
        public static readonly string PARAM_DESCRIPTION_FUNCTIONSUPPORT = "Flag for using the extended set of Modbus commands";

        /// <summary>
        /// Explanation of the 'MEDIUM' content in a ModbusMaster.
        /// </summary>
        public static readonly string PARAM_DESCRIPTION_MEDIUM = "Physical serial interface (RS232 or RS485)";

        /// <summary>
        /// Explanation of the 'PARITY' content in a ModbusMaster.
        /// </summary>
        public static readonly string PARAM_DESCRIPTION_PARITY = "Parity (EVEN, ODD or NONE)";

        /// <summary>
        /// Explanation of the 'RESPONSETIMEOUT' content in a ModbusMaster.
        /// </summary>
        public static readonly string PARAM_DESCRIPTION_RESPONSETIMEOUT = "Maximum time for a Slave to respond (in ms)";

        /// <summary>
        /// Explanation of the 'STOPBITS' content in a ModbusMaster.
        /// </summary>
        public static readonly string PARAM_DESCRIPTION_STOPBITS = "Number of stop bits";

        /// <summary>
        /// Explanation of the 'TIMEBETWEENFRAMES' content in a ModbusMaster.
        /// </summary>
        public static readonly string PARAM_DESCRIPTION_TIMEBWETWEENFRAMES = "Minimum time between Modbus requests (in ms)";

        /// <summary>
        /// Explanation of the 'TRANSMISSION' content in a ModbusMaster.
        /// </summary>
        public static readonly string PARAM_DESCRIPTION_TRANSMISSION = "Modbus/RTU or Modbus/ASCII";

        /// <summary>
        /// Whether or not ASCII is supported by the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_ASCII_SUPPORTED = 9004;

        /// <summary>
        /// The Id of the 'BAUDRATE' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_BAUDRATE = 9200;

        /// <summary>
        /// The Id of the 'COMPORT' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_COMPORT = 9206;

        /// <summary>
        /// The Id of the 'DATABITS' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_DATABITS = 9203;

        /// <summary>
        /// The Id of the 'DEFAULTVALUES' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_DEFAULTVALUES = 7100;

        /// <summary>
        /// The first parameter Id of the channels.
        /// </summary>
        public static readonly uint PARAM_ID_FIRST_ITEM_ID = 9300;

        /// <summary>
        /// The Id of the 'FUNCTIONSUPPORT' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_FUNCTIONSUPPORT = 9102;

        /// <summary>
        /// The Id of the 'MEDIUM' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_MEDIUM = 9201;

        /// <summary>
        /// The Id of the 'NUMBEROFPRESETS' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_NUMBEROFPRESETS = 8100;

        /// <summary>
        /// The Id of the 'PARITY' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_PARITY = 9202;

        /// <summary>
        /// The Id of the 'POLARIZATION' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_POLARIZATION = 9205;

        /// <summary>
        /// The Id of the 'RESPONSETIMEOUT' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_RESPONSETIMEOUT = 9001;

        /// <summary>
        /// Whether or not the serial connection should restart itself automatically in an RTU connection.
        /// </summary>
        public static readonly long PARAM_ID_RTU_AUTO_RESTART = 9005;

        /// <summary>
        /// The Id of the 'SERIALLINE' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_SERIALLINE = 9003;

        /// <summary>
        /// The Id of the 'SLAVEADDRESS' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_SLAVEADDRESS = 9100;

        /// <summary>
        /// The Id of the 'SLAVERESPONSETIMEOUT' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_SLAVERESPONSETIMEOUT = 9101;

        /// <summary>
        /// The Id of the 'STOPBITS' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_STOPBITS = 9204;

        /// <summary>
        /// The Id of the 'TIMEBETWEENFRAMES' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_TIMEBETWEENFRAMES = 9002;

        /// <summary>
        /// The Id of the 'TRANSMISSION' in the ModbusMaster.
        /// </summary>
        public static readonly long PARAM_ID_TRANSMISSION = 9000;

        /// <summary>
        /// The name of the 'BAUDRATE' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_BAUDRATE = "Baudrate";

        /// <summary>
        /// The name of the 'CHANNEL' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_CHANNEL = "Channel";

        /// <summary>
        /// The name of the 'CHANNELCONFIG' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_CHANNEL_CONFIG = "ChannelConfig";

        /// <summary>
        /// The name of the 'COMPRORT' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_COMPORT = "ComPort";

        /// <summary>
        /// The name of the 'DATABITS' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_DATABITS = "DataBits";

        /// <summary>
        /// The name of the 'FUNCTIONSUPPORT' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_FUNCTIONSUPPORT = "UseExtendedFunctionCodes";

        /// <summary>
        /// The name of the 'MEDIUM' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_MEDIUM = "PhysicalMedium";

        /// <summary>
        /// The name of the 'PARITY' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_PARITY = "Parity";

        /// <summary>
        /// The name of the 'POLARIZATION' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_POLARIZATION = "Polarization";

        /// <summary>
        /// The name of the 'RESPONSETIMEOUT' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_RESPONSETIMEOUT = "ResponseTimeout";

        /// <summary>
        /// The name of the 'SLAVEADDRESS' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_SLAVEADDRESS = "SlaveAddress";

        /// <summary>
        /// The name of the 'STOPBITS' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_STOPBITS = "StopBits";

        /// <summary>
        /// The name of the 'TIMEBETWEENFRAMES' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_TIMEBETWEENFRAMES = "TimeBetweenFrames";

        /// <summary>
        /// The name of the 'TRANSMISSION' in the ModbusMaster.
        /// </summary>
        public static readonly string PARAM_NAME_TRANSMISSION = "Transmission";

        /// <summary>
        /// The Id of IEC data type BIT
        /// </summary>
        public static readonly string PARAM_TYPE_BIT = "std:BIT";

        /// <summary>
        /// The Id of IEC data type BOOL
        /// </summary>
        public static readonly string PARAM_TYPE_BOOL = "std:BOOL";

        /// <summary>
        /// The Id of IEC data type BYTE
        /// </summary>
        public static readonly string PARAM_TYPE_BYTE = "std:BYTE";

        /// <summary>
        /// The Id of IEC data type SINT
        /// </summary>
        public static readonly string PARAM_TYPE_BYTE_NUMERIC = "std:SINT";

        /// <summary>
        /// The Id of IEC data type USINT
        /// </summary>
        public static readonly string PARAM_TYPE_BYTE_UNSIGNED_NUMERIC = "std:USINT";
        
        /// <summary>
        /// The Id of IEC data type DWORD
        /// </summary>
        public static readonly string PARAM_TYPE_DWORD = "std:DWORD";
        
        /// <summary>
        /// The Id of IEC data type INT
        /// </summary>
        public static readonly string PARAM_TYPE_INT16 = "std:INT";
        
        /// <summary>
        /// The Id of IEC data type BAUDRATE
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_BAUDRATE = "localTypes:BAUDRATE";
        
        /// <summary>
        /// The Id of IEC data type CHANNEL
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_CHANNEL = "localTypes:CHANNEL";
        
        /// <summary>
        /// The Id of IEC data type CHANNEL_INFO
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_CHANNEL_INFO = "localTypes:CHANNEL_INFO";
        
        /// <summary>
        /// The Id of IEC data type CHANNEL_PACKED
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_CHANNEL_PACKED = "localTypes:CHANNEL_PACKED";
        
        /// <summary>
        /// The Id of IEC data type CHANNEL2
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_CHANNEL2 = "localTypes:CHANNEL2";
        
        /// <summary>
        /// The Id of IEC data type MEDIUM
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_MEDIUM = "localTypes:MEDIUM";

        /// <summary>
        /// The Id of IEC data type PARITY
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_PARITY = "localTypes:PARITY";

        /// <summary>
        /// The Id of IEC data type REGISTERBITS
        /// </summary>
        public static readonly string PARAM_TYPE_LOCAL_REGISTERBITS = "localTypes:REGISTERBITS";
        
        /// <summary>
        /// The Id of IEC data type STRING
        /// </summary>
        public static readonly string PARAM_TYPE_STRING = "std:STRING";
        
        /// <summary>
        /// The Id of IEC data type UINT
        /// </summary>
        public static readonly string PARAM_TYPE_UINT16 = "std:UINT";
        
        /// <summary>
        /// The Id of IEC data type WORD
        /// </summary>
        public static readonly string PARAM_TYPE_WORD = "std:WORD";
        
        /// <summary>
        /// The access type of the channel.
        /// </summary>
        public static readonly string SUBPARAM_NAME_ACCESSTYPE = "AccessType";

        /// <summary>
        /// The name of the channel.
        /// </summary>
        public static readonly string SUBPARAM_NAME_CHANNELNAME = "ChannelName";

        /// <summary>
        /// The comment entered by the user.
        /// </summary>
        public static readonly string SUBPARAM_NAME_COMMENT = "ChannelComment";

        /// <summary>
        /// The cycle time of the channel.
        /// </summary>
        public static readonly string SUBPARAM_NAME_CYCLETIME = "CycleTime";

        /// <summary>
        /// Whether the channel should keep the previous value when an error occurs.
        /// </summary>
        public static readonly string SUBPARAM_NAME_ERROR_HANDLING = "ErrorHandling";

        /// <summary>
        /// The Modbus function code.
        /// </summary>
        public static readonly string SUBPARAM_NAME_FUNCTIONCODE = "FunctionCode";

        /// <summary>
        /// The read length (in words).
        /// </summary>
        public static readonly string SUBPARAM_NAME_READ_LENGTH = "ReadLength";

        /// <summary>
        /// The Modbus read offset.
        /// </summary>
        public static readonly string SUBPARAM_NAME_READ_OFFSET = "ReadOffset";

        /// <summary>
        /// The trigger type (cyclic, rising edge).
        /// </summary>
        public static readonly string SUBPARAM_NAME_TRIGGER = "Trigger";

        /// <summary>
        /// The write length (in words).
        /// </summary>
        public static readonly string SUBPARAM_NAME_WRITE_LENGTH = "WriteLength";

        /// <summary>
        /// The Modbus write offset.
        /// </summary>
        public static readonly string SUBPARAM_NAME_WRITE_OFFSET = "WriteOffset";
    }
}
