using FenveZa.OfflineCyclicData.StartupParameters;
namespace FenveZa.BririNia.DataTypes
{
  using System;

  /// <summary>
  /// Holds one typed scalar value, raises change notification on Actual, and writes changes back to
  /// the base parameter as hex.
  /// </summary>
  public abstract class StandardValueBase<TDatatype> : ValueBase, IStartupParameterValue<TDatatype>
  {
    private TDatatype _actual;

    protected StandardValueBase(IStartupParameter parameter) : base(parameter)
    {
      if (parameter == null) throw new ArgumentNullException("parameter");
    }

    public override string ToString()
    {
      // retval
      string retval;

      // check for various types and format accordingly
      if (this.Actual is byte || this.Actual is sbyte)
      {
        // A signed value is formatted in two's complement, so sbyte -1 shows as "0xFF".
        retval = string.Format("0x{0:X2}", this.Actual);
      }
      else if (this.Actual is short || this.Actual is ushort)
      {
        retval = string.Format("0x{0:X4}", this.Actual);
      }
      else if (this.Actual is int || this.Actual is uint)
      {
        // X6 is a minimum width only: 0x12 shows as "0x000012", and larger values use all 8
        // digits.
        retval = string.Format("0x{0:X6}", this.Actual);
      }
      else if (this.Actual is string)
      {
        retval = this.Actual.ToString();
      }
      else
      {
        retval = base.ToString();
      }

      return retval;
    }

    public TDatatype Actual
    {
      get { return _actual; }
      set
      {
        // Setting an equal value does nothing and raises no PropertyChanged.
        if (Equals(value, _actual))
          return;

        _actual = value;

        OnPropertyChanged("Actual");
      }
    }

    /// <summary>
    /// The stored text has no padding: 10 is written as "0xA" and short -1 as "0xFFFF". The parsers
    /// read these back through hex.
    /// </summary>
    public virtual void SetValue(TDatatype value)
    {
      Actual = value;

      // determine the datatype of the supplied parameter
      if (value is string)
      {
        // if this is a string variable then just
        // push the actual value
        this.Parent.BaseParameter.Value = value.ToString();
      }
      else
      {
        // if we aren't a string then assume its a std numeric value
        // so prepend 0x to it so we get output in hex
        this.Parent.BaseParameter.Value = string.Format("0x{0:X}", value);
      }
    }
  }
}
