/*
 * Turns a parameter value into display text according to its data type tag. The 8-bit types keep
 * only the low byte, the 32-bit types print their whole field, UINT16 prints INTData, and booleans
 * print as True or False. Both overloads apply the same rules, one to a value that carries a
 * status and one to a bare value.
 */
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;

namespace FenveZa.ElreVia.DriveStatus
{
    internal class ValueFinder
    {
        public string GetValue(ParameterValueAndStatus value)
        {
            if (value.Value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_NUM_UINT8)
            {
                // The mask keeps only the low byte: UINTData 0x1234 becomes 0x34, shown as "52".
                uint testing = (value.Value.UINTData & 0xFF);
                return testing.ToString();
            }
            else if (value.Value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_NUM_INT8)
            {
                // The low byte is read as a signed byte, so an INT8 of -1 shows as -1.
                int testing = unchecked((sbyte)(value.Value.INTData & 0xFF));
                return testing.ToString();
            }
            else if (value.Value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_NUM_UINT32)
            {
                // The full unsigned field is printed, so a value above int.MaxValue, such as
                // 4294967295, shows without a sign.
                return value.Value.UINTData.ToString();
            }
            else if (value.Value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_NUM_INT32)
            {
                int testing = value.Value.INTData;
                return testing.ToString();
            }
            else if (value.Value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_NUM_UINT16)
            {
                return value.Value.INTData.ToString();
            }
            else if (value.Value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_BOOL)
            {
                // bool.ToString gives "True" or "False".
                return value.Value.BOOLEANData.ToString();
            }
            // Any data type tag not tested above falls through to this fixed text instead of
            // throwing.
            return "Unknown data type";
        }
        
        /// <summary>
        /// Uses the same mapping as the overload above, but reads the bare value rather than going
        /// through a Value property.
        /// </summary>
        public string GetValue(ParameterValue value)
        {
            if (value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_NUM_UINT8)
            {
                uint testing = (value.UINTData & 0xFF);
                return testing.ToString();
            }
            else if (value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_NUM_INT8)
            {
                // Example: INTData 0x180 masks to 0x80, which read as a signed byte is -128.
                int testing = unchecked((sbyte)(value.INTData & 0xFF));
                return testing.ToString();
            }
            else if (value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_NUM_UINT32)
            {
                return value.UINTData.ToString();
            }
            else if (value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_NUM_INT32)
            {
                int testing =  value.INTData;
                return testing.ToString();
            }
            else if (value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_NUM_UINT16)
            {
                return value.INTData.ToString();
            }
            else if (value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_BOOL)
            {
                return value.BOOLEANData.ToString();
            }
            return "Unknown data type";
        }
    }
}
