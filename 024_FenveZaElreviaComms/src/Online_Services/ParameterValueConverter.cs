/*
 * Turns a parameter value read from a device into the raw bytes of a named data type. The bytes
 * are reversed from BitConverter's machine order when isMotorolaByteOrder is set. For LREAL,
 * integer values are scaled by their decimal places into an 8-byte double. Other types are
 * narrowed to their width. Any failure, including an unknown type name, yields null instead of an
 * exception.
 */
using System;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms.Online_Services
{
  internal class ParameterValueConverter
  {
    public static byte[] ToByteArray(string datatype, ParameterWithType parameterValue, bool isMotorolaByteOrder)
    {
      byte[] result = null;
      try
      {
        switch (datatype)
        {
          case @"LREAL":
            double dblValue;
            switch (parameterValue.ValueAndStatus.Value.DataType)
            {
              case ParameterValue.T_PARAMETER_ACCESS_DATA.PARAMETER_ACCESS_INT8:
              case ParameterValue.T_PARAMETER_ACCESS_DATA.PARAMETER_ACCESS_INT16:
              case ParameterValue.T_PARAMETER_ACCESS_DATA.PARAMETER_ACCESS_INT32:
              case ParameterValue.T_PARAMETER_ACCESS_DATA.PARAMETER_ACCESS_INT64:
                // For example, INTData 12345 with 2 decimal places becomes 123.45.
                dblValue = ConvertToDouble(parameterValue.ValueAndStatus.Value.INTData, parameterValue.DecimalPlaces);
                break;
              case ParameterValue.T_PARAMETER_ACCESS_DATA.PARAMETER_ACCESS_UINT8:
              case ParameterValue.T_PARAMETER_ACCESS_DATA.PARAMETER_ACCESS_UINT16:
              case ParameterValue.T_PARAMETER_ACCESS_DATA.PARAMETER_ACCESS_UINT32:
              case ParameterValue.T_PARAMETER_ACCESS_DATA.PARAMETER_ACCESS_UINT64:
                // Unsigned values are scaled as unsigned, so values above int.MaxValue stay
                // positive.
                dblValue = ConvertToDouble(parameterValue.ValueAndStatus.Value.UINTData, parameterValue.DecimalPlaces);
                break;
              default:
                throw new ArgumentOutOfRangeException();
            }
            result = isMotorolaByteOrder
                       ? BitConverter.GetBytes(dblValue).ReverseByteArray()
                       : BitConverter.GetBytes(dblValue);
            break;
          case @"INT":
            // Truncated to 16 bits. For reversed order, the value itself is byte-swapped before
            // GetBytes instead of reversing the array.
            var shortValue = (short)parameterValue.ValueAndStatus.Value.INTData;
            result = BitConverter.GetBytes(isMotorolaByteOrder
                                             ? shortValue.ReverseEndianism()
                                             : shortValue);
            break;
          case @"SINT":
            // The sbyte widens to the short overload, giving two bytes. Only element 0 is kept,
            // and on a little-endian machine that is the value's own byte.
            var sintValue = BitConverter.GetBytes((sbyte)parameterValue.ValueAndStatus.Value.INTData);
            if (sintValue.GetUpperBound(0) >= 0)
            {
              result = new[] { sintValue[0] };
            }
            break;
          case @"USINT":
            // The cast keeps the low 8 bits; for example, 300 becomes 44.
            result = new[] { (byte)parameterValue.ValueAndStatus.Value.UINTData };
            break;
          case @"DINT":
            int intValue = parameterValue.ValueAndStatus.Value.INTData;
            result = isMotorolaByteOrder
                       ? BitConverter.GetBytes(intValue).ReverseByteArray()
                       : BitConverter.GetBytes(intValue);
            break;
          case @"UDINT":
            uint udintValue = parameterValue.ValueAndStatus.Value.UINTData;
            result = isMotorolaByteOrder 
                       ? BitConverter.GetBytes(udintValue).ReverseByteArray()
                       : BitConverter.GetBytes(udintValue);
            break;
          case @"UINT":
            //BitConverter.GetBytes returns 4 bytes for uint but UINT are represented by 2 bytes
            uint uintValue = parameterValue.ValueAndStatus.Value.UINTData;
            // Convert.ToUInt16 throws above 65535 (for example, 70000), and the catch turns that
            // into a null result.
            result = isMotorolaByteOrder
                       ? BitConverter.GetBytes(Convert.ToUInt16(uintValue)).ReverseByteArray()
                       : BitConverter.GetBytes(Convert.ToUInt16(uintValue)); 
            break;
          case @"BOOL":
            // One byte: 1 for true, 0 for false.
            result = BitConverter.GetBytes(parameterValue.ValueAndStatus.Value.BOOLEANData);
            break;
          default:
            throw new ArgumentOutOfRangeException("datatype");
        }
      }
      catch (Exception)
      {
      }
      // Still null when any branch threw or when the type name was unknown.
      return result;
    }

    /// <summary>
    /// Divides by ten once per decimal place; for example, -50 with 1 place gives -5.0. Zero or
    /// negative places leave the value unchanged, and floating point may make 123.45 inexact.
    /// </summary>
    private static double ConvertToDouble(int raw, int dp)
    {
      var result = (double)raw;
      for (var i = 0; i < dp; i++)
      {
        result /= 10;
      }
      return result;
    }

    private static double ConvertToDouble(uint raw, int dp)
    {
      var result = (double)raw;
      for (var i = 0; i < dp; i++)
      {
        result /= 10;
      }
      return result;
    }
  }
}
