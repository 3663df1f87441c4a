namespace FenveZa.BririNia.DataTypes
{
  using System;
  using System.Linq;
  using FenveZa.OfflineCyclicData.StartupParameters;

  internal partial class DataTypeHelper
  {
    public const string StandardDatatypeIdent = "std:";
    public const string ArrayDatatypeIdent = "array";

    /// <summary>
    /// Never throws, including for a null parameter: every failure comes back as an ErrorValue that
    /// carries the exception.
    /// </summary>
    public static ValueBase GetValue(IStartupParameter parameter)
    {
      try
      {
        // check incoming parameter is not null
        if (parameter == null)
          throw new ArgumentNullException("parameter");

        // firstly check if this is a std datatype, this is the preferred way to define it
        if (parameter.DataType.StartsWith(StandardDatatypeIdent))
        {
          return InternalGetStandardDatatype(parameter, parameter.DataType);
        }

        // if we are not a std parameter then check to see if any further subelements are supplied
        // which means this parameter defines the datatype
        if (!parameter.BaseParameter.SubElements.Contains("DataType"))
          throw new InvalidOperationException("Parameter must supply a datatype");

        // get the datatype string
        string datatype = parameter.BaseParameter.SubElements["DataType"].Value;

        // check if this is a std datatype
        if (datatype.ToLowerInvariant().StartsWith(StandardDatatypeIdent))
        {
          return InternalGetStandardDatatype(parameter, datatype);
        }
        
        // if this is not a known std datatype then it
        // may be an array
        if (datatype.ToLowerInvariant().StartsWith(ArrayDatatypeIdent))
        {
          return InternalGetArrayDatatype(parameter);
        }

        throw new InvalidOperationException("Unsupported datatype");
      }
      catch (Exception e)
      {
        return new ErrorValue(parameter, e);
      }
    }

    /// <summary>
    /// Returns false for empty input or an unrecognised category. An unknown std type name throws
    /// from the validator instead of returning false.
    /// </summary>
    public static bool IsValidValue(string datatype, string value)
    {
      if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(datatype))
        return false;

      // firstly check if this is a std datatype, this is the preferred way to define it
      if (datatype.ToLowerInvariant().StartsWith(StandardDatatypeIdent))
      {
        return InternalValidateStandardDatatype(value, datatype);
      }

      // check to see if its an array
      if (datatype.ToLowerInvariant().StartsWith(ArrayDatatypeIdent))
      {
        return InternalValidateArrayDatatype(value, datatype);
      }

      return false;
    }

    /// <summary>
    /// Strips a "0x" or "16#" prefix and reports it through hex, keeping any leading minus. For
    /// example, "-0x1F" gives "-1F" with hex set to true.
    /// </summary>
    public static string GetValueString(string s, out bool hex)
    {

      string strVal = s.Trim();
      hex = false;

      // trim the starting minus sign, we'll append
      // that after we have mofified the numbers as needed
      bool minus = strVal.StartsWith("-");
      if (minus)
      {
        // TrimStart removes every leading '-', so "--5" also becomes "-5".
        strVal = strVal.TrimStart('-');
      }
      
      if (strVal.ToLowerInvariant().StartsWith("0x"))
      {
        strVal = strVal.Substring(2);
        hex = true;
      }
      else if (strVal.ToLowerInvariant().StartsWith("16#"))
      {
        strVal = strVal.Substring(3);
        hex = true;
      }

      // if we are positive then return the string
      if (!minus)
        return strVal;

      // if we are negative then
      // re-append the negative sign
      return "-" + strVal;
    }


    /// <summary>
    /// Unlike the value getters, this throws ArgumentOutOfRangeException for an unknown type name.
    /// </summary>
    private static bool InternalValidateStandardDatatype(string value, string datatype)
    {
      string stdDatatype = datatype.Substring(StandardDatatypeIdent.Length);

      // The PLC type names map to .NET types: sint is sbyte, byte and usint are byte, word and
      // uint are ushort, int is short, dword and udint are uint, and dint is int.
      switch (stdDatatype.ToLowerInvariant())
      {
        case "sint":
          return Int8Value.IsValid(value);

        case "byte":
        case "usint":
          return UInt8Value.IsValid(value);

        case "word":
        case "uint":
          return UInt16Value.IsValid(value);

        case "int":
          return Int16Value.IsValid(value);

        case "dword":
        case "udint":
          return UInt32Value.IsValid(value);

        case "dint":
          return Int32Value.IsValid(value);

        // Any string value is accepted.
        case "string":
          return true;

        default:
          throw new ArgumentOutOfRangeException("dt");
      }
    }

    /// <summary>
    /// Only byte arrays are supported, as in ArrayValueBase.Parse: each item of "[0x01,0x02]" must be
    /// a valid byte.
    /// </summary>
    private static bool InternalValidateArrayDatatype(string value, string datatype)
    {
      if (datatype.Split(' ').LastOrDefault()?.ToLowerInvariant() != "byte")
        return false;

      return value.Trim().TrimStart('[').TrimEnd(']').Split(',').All(item => UInt8Value.IsValid(item.Trim()));
    }

    private static ValueBase InternalGetStandardDatatype(IStartupParameter paramater, string datatype)
    {
      string stdDatatype = datatype.Substring(StandardDatatypeIdent.Length);
      switch (stdDatatype.ToLowerInvariant())
      {
        case "sint":
          return new Int8Value(paramater);

        case "byte":
        case "usint":
          return new UInt8Value(paramater);

        case "word":
        case "uint":
          return new UInt16Value(paramater);

        case "int":
          return new Int16Value(paramater);

        case "dword":
        case "udint":
          return new UInt32Value(paramater);

        case "dint":
          return new Int32Value(paramater);

        case "string":
          return new StringValue(paramater);

        default:
          throw new ArgumentOutOfRangeException("paramater");
      }
    }

    /// <summary>
    /// Throws for element types other than byte. The caller turns that into an ErrorValue.
    /// </summary>
    private static ArrayValueBase InternalGetArrayDatatype(IStartupParameter parameter)
    {
      return ArrayValueBase.Parse(parameter);
    }
  }
}
