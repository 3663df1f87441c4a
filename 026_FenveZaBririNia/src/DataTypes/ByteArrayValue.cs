namespace FenveZa.BririNia.DataTypes
{
  using FenveZa.OfflineCyclicData.StartupParameters;
  using System;
  using System.Collections.Generic;
  using System.Globalization;

  /// <summary>
  /// Holds the value of a byte array parameter, stored as text in the form "[0x01,0x02]".
  /// </summary>
  public class ByteArrayValue : ArrayValueBase, IStartupParameterValue<IEnumerable<byte>>
  {
    public IEnumerable<byte> Actual { get; set; }

    public ByteArrayValue(IStartupParameter parameter)
      : base(parameter)
    {
      // final list of bytes
      List<byte> bytes = new List<byte>();

      // get the number of bytes we are expecting
      int lower;
      int higher;
      if (!GetArraySize(out lower, out higher))
        throw new InvalidOperationException("Unable to get array size info");

      // initialise them to whatever
      for (int i = lower; i < higher + 1; i++)
      {
        bytes.Add(0);
      }

      // split the values
      var splitVals = this.Parent.BaseParameter["Value"].Value.TrimStart('[').TrimEnd(']').Split(',');

      // build our internal bytes array
      for (int i = 0; i < splitVals.Length; i++)
      {
        bool hex, special;
        byte result;

        // push it into our intiailiser array
        if (!byte.TryParse(ValueBase.GetValueString(splitVals[i], out hex, out special), hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
          throw new InvalidOperationException("Unable to cast value into byte");
        // More items than the array size throws ArgumentOutOfRangeException. Fewer items leave the
        // rest at 0.
        bytes[i] = result;
      }


      // save our value
      this.Actual = bytes;
    }

    /// <summary>
    /// The value written uses the sub-element "Value", which is the same one the constructor read.
    /// It is not checked against the array size.
    /// </summary>
    public void SetValue(IEnumerable<byte> value)
    {
      // push the string value to our parent
      this.Parent.BaseParameter.SubElements["Value"].Value = FormatValueString(value);

      // and update our internal value
      Actual = value;
    }

    public override string ToString()
    {
      return (FormatValueString(Actual));
    }

    /// <summary>
    /// For example, bytes {1, 255} give "[0x01,0xFF]", and an empty sequence gives "[]".
    /// </summary>
    private static string FormatValueString(IEnumerable<byte> bytes)
    {
      // string
      string str = "[";

      foreach (var b in bytes)
      {
        str += string.Format("0x{0:X2},", b);
      }
      // remove trailing comma, add closing square bracket
      return str.TrimEnd(',') + ']';
    }
  }
}
