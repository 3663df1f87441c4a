/*
 * Holds a 32-bit signed parameter value that is parsed once in the constructor from the
 * parameter's value string. GetValue resolves $ overrides through the base class and throws on bad
 * input. IsValid only strips the prefixes and returns false instead of throwing.
 */
using System;
using System.Globalization;
using FenveZa.OfflineCyclicData.StartupParameters;

namespace FenveZa.BririNia.DataTypes
{
  public class Int32Value : StandardValueBase<int>
  {
    public Int32Value(IStartupParameter parameter)
      : base(parameter)
    {
      this.Actual = GetValue(parameter.ValueString);
    }

    internal int GetValue(string value)
    {
      bool hex;
      int sval;
      // Hex text is parsed as two's complement, so "0xFFFFFFFF" yields -1 rather than failing.
      bool results = Int32.TryParse(GetFinalValueString(value, out hex),
          hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out sval);
      if (!results)
        throw new InvalidOperationException("Unable to cast value into byte");
      return sval;
    }

    internal static bool IsValid(string value)
    {
      // A null value throws inside the try and so yields false; a "$" override is never resolved
      // here, so it fails to parse.
      try
      {
        bool hex, special;

        int sval;
        bool results = Int32.TryParse(GetValueString(value, out hex, out special),
            hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out sval);
        if (!results)
          throw new InvalidOperationException("Unable to cast value into byte");

        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
