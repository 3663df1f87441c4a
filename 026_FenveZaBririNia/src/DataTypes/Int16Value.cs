/*
 * Holds a 16-bit signed parameter value that is parsed once in the constructor from the
 * parameter's value string. GetValue resolves $ overrides through the base class and throws on bad
 * input. IsValid only strips the prefixes and returns false instead of throwing.
 */
using System;
using System.Globalization;
using FenveZa.OfflineCyclicData.StartupParameters;

namespace FenveZa.BririNia.DataTypes
{
  public class Int16Value : StandardValueBase<short>
  {
    public Int16Value(IStartupParameter parameter) : base(parameter)
    {
      this.Actual = GetValue(parameter.ValueString);
    }

    internal short GetValue(string value)
    {
      short sval;
      bool hex;
      // Hex text is parsed as two's complement, so "0xFFFF" yields -1 rather than failing.
      bool results = Int16.TryParse(GetFinalValueString(value, out hex),
          hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out sval);
      if (!results)
        throw new InvalidOperationException("Unable to cast value into short");
      return sval;
    }

    internal static bool IsValid(string value)
    {
      // A null value throws inside the try and so yields false; a "$" override is never resolved
      // here, so it fails to parse.
      try
      {
        bool hex, special;

        short sval;
        bool results = Int16.TryParse(GetValueString(value, out hex, out special),
            hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out sval);
        if (!results)
          throw new InvalidOperationException("Unable to cast value into short");
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
