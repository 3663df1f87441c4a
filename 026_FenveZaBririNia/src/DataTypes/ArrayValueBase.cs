/*
 * Reads the element type and index bounds of an array parameter out of its "DataType" sub-element
 * text and creates the matching array value object. Parse chooses the concrete class, and
 * GetArraySize is used by ByteArrayValue's constructor once Parent has been set by the base
 * constructor.
 */
using System;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.BririNia.DataTypes
{
  using FenveZa.OfflineCyclicData.StartupParameters;
  public class ArrayValueBase : ValueBase
  {
    public static string GetArrayDataType(IStartupParameter parameter)
    {
      // Takes the last space-separated word, so "ARRAY [0..3] OF BYTE" gives "BYTE".
      return parameter.BaseParameter.SubElements["DataType"].Value.Split(' ').LastOrDefault();
    }

    public bool GetArraySize(out int lower, out int higher)
    {
      lower = 0;
      higher = 0;

      // Splitting on ".." on that same example gives "ARRAY [0" and "3] OF BYTE", from which lower
      // 0 and higher 3 are read.
      string[] arrayStart = this.Parent.BaseParameter.SubElements["DataType"].Value.Split(new[] { ".." }, StringSplitOptions.None);

      string lowerString = arrayStart[0].Split('[').LastOrDefault();
      if (lowerString == null)
        return false;
      if (!int.TryParse(lowerString, out lower))
        return false;

      string upperString = arrayStart[1].Split(']').FirstOrDefault();
      if (upperString == null)
        return false;

      return int.TryParse(upperString, out higher);
    }

    public ArrayValueBase(IStartupParameter parameter)
      : base(parameter)
    {
    }

    public static ArrayValueBase Parse(IStartupParameter parameter)
    {
      // The match ignores case; any other element type throws, and DataTypeHelper.GetValue turns
      // that into an ErrorValue.
      if (GetArrayDataType(parameter).ToLowerInvariant() == "byte")
        return new ByteArrayValue(parameter);

      throw new InvalidOperationException("Currently only byte arrays supported");
    }


  }
}
