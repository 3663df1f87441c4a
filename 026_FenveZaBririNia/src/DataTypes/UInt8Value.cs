  /*
   * Holds an unsigned 8-bit parameter value that is parsed once in the constructor from the
   * parameter's value string. GetValue resolves $ overrides and throws on bad input. IsValid,
   * which DataTypeHelper also uses for every byte-array item, returns false instead of throwing.
   */
  using System;
  using System.Globalization;
  using _3S.ElreVia.DeviceObject;
  using FenveZa.OfflineCyclicData.StartupParameters;

namespace FenveZa.BririNia.DataTypes
{
  public class UInt8Value : StandardValueBase<byte>
  {
    public UInt8Value(IStartupParameter parameter)
      : base(parameter)
    {
      this.Actual = GetValue(parameter.ValueString);
    }

    internal byte GetValue(string value)
    {
      bool hex;
      byte sval;
      // Only 0 to 255 parse; "0xFF" gives 255, while "256" or "0x100" throws.
      bool results = Byte.TryParse(GetFinalValueString(value, out hex),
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

        byte sval;
        bool results = Byte.TryParse(GetValueString(value, out hex, out special),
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
