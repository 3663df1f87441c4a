/*
 * Holds an unsigned 16-bit parameter value that is parsed once in the constructor from the
 * parameter's value string. GetValue resolves $ overrides through the base class and throws on bad
 * input. IsValid only strips the prefixes and returns false instead of throwing.
 */
using System;
using System.Globalization;
using FenveZa.OfflineCyclicData.StartupParameters;

namespace FenveZa.BririNia.DataTypes
{
  public class UInt16Value : StandardValueBase<UInt16>
  {
    public UInt16Value(IStartupParameter parameter)
      : base(parameter)
    {
      this.Actual = GetValue(parameter.ValueString);
    }

    internal ushort GetValue(string value)
    {
      bool hex;
      ushort sval;
      // Values outside 0 to 65535 fail; for example "70000" throws here, while "0x10" gives 16.
      bool results = UInt16.TryParse(GetFinalValueString(value, out hex),
          hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out sval);

      if (!results)
        throw new InvalidOperationException("Unable to cast value into ushort");

      return sval;
    }

    internal static bool IsValid(string value)
    {
      // A null value throws inside the try and so yields false; a "$" override is never resolved
      // here, so it fails to parse.
      try
      {
        bool hex, special;

        ushort sval;
        bool results = UInt16.TryParse(GetValueString(value, out hex, out special),
            hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out sval);
        if (!results)
          throw new InvalidOperationException("Unable to cast value into ushort");

        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
