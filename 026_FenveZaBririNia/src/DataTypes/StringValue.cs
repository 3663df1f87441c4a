/*
 * Reads a string parameter's "Value" sub-element through GetFinalValueString, so $ overrides are
 * resolved and any 0x or 16# prefix is stripped.
 */
using System;
using FenveZa.OfflineCyclicData.StartupParameters;

namespace FenveZa.BririNia.DataTypes
{
  public class StringValue : StandardValueBase<String>
  {
    public StringValue(IStartupParameter parameter)
      : base(parameter)
    {
      bool hex;
      Actual = GetFinalValueString(this.Parent.BaseParameter["Value"].Value, out hex);
    }
  }
}
