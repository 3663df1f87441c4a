/*
 * Holds an unsigned 32-bit parameter value that is parsed once in the constructor from the
 * parameter's value string. GetValue resolves $ overrides through the base class and throws on bad
 * input. IsValid only strips the prefixes and returns false instead of throwing.
 */
using System;
using System.Globalization;
using FenveZa.OfflineCyclicData.StartupParameters;

namespace FenveZa.BririNia.DataTypes
{
  public class UInt32Value : StandardValueBase<uint>
  {
    public UInt32Value(IStartupParameter parameter)
      : base(parameter)
    {
      this.Actual = GetValue(parameter.ValueString);
    }

    internal uint GetValue(string value)
    {
      bool hex;
      uint ssval;
      // A leading minus makes the parse fail, so "-1" throws here, while "0xFFFFFFFF" gives
      // 4294967295.
      bool results = UInt32.TryParse(GetFinalValueString(value, out hex),
          hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out ssval);
      if (!results)
        throw new InvalidOperationException("Unable to cast value into uint");
      return ssval;
    }

    internal static bool IsValid(string value)
    {
      // A null value throws inside the try and so yields false; a "$" override is never resolved
      // here, so it fails to parse.
      try
      {
        bool hex, special;

        uint ssval;
        bool results = UInt32.TryParse(GetValueString(value, out hex, out special),
            hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out ssval);
        if (!results)
          throw new InvalidOperationException("Unable to cast value into uint");
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
