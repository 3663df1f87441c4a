using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public abstract class MessageKeys
    {
        protected MessageKeys() { }
        public static readonly String ExceptionMessage = "ExceptionMessage";
    }

    public abstract class J1939Constants
    {
        protected J1939Constants() { }
        public static readonly int CAN_TYPE = 15;
        public static readonly int MANAGER_TYPE = 24;
        public static readonly int DEVICE_TYPE = 25;

        public static readonly long MANAGER_DATABASE_NAME = 0;

        public static readonly long ECU_PREFERRED_ADDRESS = 0;
        public static readonly long ECU_NAME = 1;
        public static readonly long ECU_LOCALDEVICE = 2;

        public static readonly long ECU_SUPERVISION_ENABLED = 4;
        public static readonly long ECU_SUPERVISION_LIFETIME = 5;

        internal static readonly long J1939_SHOW_LOGGER = 9;

        public static readonly string TYPE_NAMESPACE = "localTypes";
        public static readonly string BITFIELD_TYPE_PREFIX = "TBitField";
        public static readonly string BYTEARRAY_TYPE_PREFIX = "TByteArray";

        public static readonly long CONFIG_VERSION = 0x70001000;

        public static readonly long NUMBER_OF_TXPGs_ID = 0x01000000;
        public static readonly long FIRST_TXPG_OFFLINE_ID = 0x01001000;
        public static readonly long LAST_TXPG_OFFLINE_ID = 0x01FFF000;

        public static readonly long NUMBER_OF_RXPGs_ID = 0x02000000;
        public static readonly long FIRST_RXPG_OFFLINE_ID = 0x02001000;
        public static readonly long LAST_RXPG_OFFLINE_ID = 0x02FFF000;

        public static readonly long PG_OFFSET = 0x1000;
        public static readonly long SIGNAL_OFFSET = 0x04;

        public static readonly String PG_OFFLINE_PARAMS_TYPE = "PG_Offline_Params";
        public static readonly String PG_OFFLINE_NAME = "PGNName";
        public static readonly String PG_OFFLINE_DESC = "PGNDescription";

        public static readonly String PG_ONLINE_PARAMS_TYPE = "PG_Online_Params";
        public static readonly String PG_ONLINE_PGN = "PGN";
        public static readonly String PG_ONLINE_LENGTH = "Length";

        public static readonly String PG_P2PONLINE_PARAMS_TYPE = "PG_P2POnline_Params";
        public static readonly String PG_P2PONLINE_PGN = "PGN";
        public static readonly String PG_P2PONLINE_LENGTH = "Length";
        public static readonly String PG_P2PONLINE_SOURCEADDRESS = "SourceAddress";

        public static readonly String PG_TRANSMISSION_TYPE = "PG_Transmission_Params";
        public static readonly String PG_TRANSMISSION_PRIORITY = "Priority";
        public static readonly String PG_TRANSMISSION_TRANS_MODE = "TransmissionMode";
        public static readonly String PG_TRANSMISSION_CYCLETIMEFACTOR = "CycleTimeFactor";
        public static readonly String PG_TRANSMISSION_DEST_ADDRESS = "DestinationAddress";

        public static readonly String SIGNAL_OFFLINE_PARAMS_TYPE = "Signal_Offline_Params";
        public static readonly String SIGNAL_OFFLINE_SPN = "SPN";
        public static readonly String SIGNAL_OFFLINE_SPNNAME = "Name";
        public static readonly String SIGNAL_OFFLINE_DESC = "Description";
        public static readonly String SIGNAL_OFFLINE_UNIT = "Unit";
        public static readonly String SIGNAL_OFFLINE_MIN = "Min";
        public static readonly String SIGNAL_OFFLINE_MAX = "Max";

        public static readonly long PGSIGNAL_OFFSET = 0x10;
        public static readonly String SIGNAL_ONLINE_PARAMS_TYPE = "Signal_Online_Params";
        public static readonly String SIGNAL_ONLINE_BITSIZE = "BitSize";
        public static readonly String SIGNAL_ONLINE_BITPOS = "BitPos";

        public static readonly string SIGNAL_CONVERT32_PARAMS_TYPE = "Signal_Convert_Params_32";
        public static readonly string SIGNAL_CONVERT64_PARAMS_TYPE = "Signal_Convert_Params_64";
        public static readonly string SIGNAL_CONVERT_FLAGS = "Flags";
        public static readonly string SIGNAL_CONVERT_RAWDATATYPE = "RAWType";
        public static readonly string SIGNAL_CONVERT_DATATYPE = "SignalType";
        public static readonly string SIGNAL_CONVERT_PSIGVALUE = "pSigValue";
        public static readonly string SIGNAL_CONVERT_SCALING = "Scaling";
        public static readonly string SIGNAL_CONVERT_OFFSET = "Offset";

        //this is a float point rounding error constant
        public static readonly double EPSILON = 0.0000001;

        internal static UInt32 CANBUS_LOGGER_ID = 0x0000101F;
        internal static readonly UInt32 J1939_STACK_LOGGER_ID = 0x00001020;

        internal static readonly string DEFAULT_DATABASE_NAME = "J1939Default.db";
    }
}
