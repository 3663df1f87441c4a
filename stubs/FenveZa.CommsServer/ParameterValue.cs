// Stand-in for the maker's comms server library: the value of a drive parameter, with its data type.
namespace FenveZa.CommsServer
{
    public class ParameterValue
    {
        public enum T_PARAMETER_ACCESS_DATA
        {
            T_BOOLEAN,
            T_INT,
            T_INT16,
            T_INT8,
            T_DWORD,
            T_UINT16,
            T_UINT8,
            T_INT64,
            T_UINT64,
            T_REAL32,
            T_REAL64,
            T_STRING,
            T_VECTOR32,
            T_STRING_ID,
            // The names of the immediate window (056): by the width of the value each holds.
            PAT_BOOLEAN = T_BOOLEAN, PAT_DINT = T_INT8, PAT_UDINT = T_UINT8, PAT_INT = T_INT16, PAT_UINT = T_UINT16,
            PAT_LINT4 = T_INT, PAT_ULINT4 = T_DWORD, PAT_LINT = T_INT64, PAT_ULINT = T_UINT64, PAT_REAL = T_REAL32,
            PAT_LREAL = T_REAL64, PAT_STRING = T_STRING, PAT_STRING_ID = T_STRING_ID,
            T_PARAMETER_ACCESS_DATA_BOOLEAN = T_BOOLEAN,
            T_PARAMETER_ACCESS_DATA_INTEGER_8 = T_INT8,
            T_PARAMETER_ACCESS_DATA_INTEGER_32 = T_INT,
            T_PARAMETER_ACCESS_DATA_UNSIGNED_32 = T_DWORD,
            // The name 024's DUP online services use.
            INT32 = T_INT,
        }

        public ParameterValue()
        {
        }

        public ParameterValue(bool value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.T_BOOLEAN;
            BOOLEANData = value;
            INTData = value ? 1 : 0;
        }

        /// <summary>A 32-bit integer value.</summary>
        public static ParameterValue CreateINT32Value(int value) => new ParameterValue(value);

        public ParameterValue(int value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.T_INT;
            INTData = value;
            BOOLEANData = value != 0;
        }

        public ParameterValue(uint value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.T_DWORD;
            UINTData = value;
            INTData = (int)value;
            BOOLEANData = value != 0;
        }

        public ParameterValue(long value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.T_INT64;
            INT64Data = value;
            INTData = (int)value;
            BOOLEANData = value != 0;
        }

        public ParameterValue(string value)
        {
            DataType = T_PARAMETER_ACCESS_DATA.T_STRING;
            STRINGData = value;
        }

        public ParameterValue(byte[] value)
        {
            BYTEARRAYData = value;
        }

        public T_PARAMETER_ACCESS_DATA DataType { get; set; }

        public string STRINGData { get; set; }

        public byte[] BYTEARRAYData { get; set; }

        public int INTData { get; set; }

        public bool BOOLEANData { get; set; }

        public uint UINTData { get; set; }

        public long INT64Data { get; set; }

        public ulong UINT64Data { get; set; }

        public float SINGLEData { get; set; }

        public double DOUBLEData { get; set; }

        public int STRING_IDData { get; set; }

        public override string ToString()
        {
            switch (DataType)
            {
                case T_PARAMETER_ACCESS_DATA.T_BOOLEAN: return BOOLEANData.ToString();
                case T_PARAMETER_ACCESS_DATA.T_DWORD: return UINTData.ToString();
                case T_PARAMETER_ACCESS_DATA.T_INT64: return INT64Data.ToString();
                default: return INTData.ToString();
            }
        }
    }
}
