using System;
using System.ComponentModel;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Plugins.Common.Annotations;
using FenveZa.OfflineCyclicData.StartupParameters;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;

namespace FenveZa.BririNia.DataTypes
{
  public class ValueBase : IStartupParameterValue, INotifyPropertyChanged
  {
    public string DataType { get; private set; }


    protected IStartupParameter Parent { get; set; }

    protected ValueBase(IStartupParameter parameter)
    {
      // check a parameter has been supplied
      if (parameter == null)
        throw new ArgumentNullException("parameter");

      // store our parent
      this.Parent = parameter;

      // DataType is copied once at construction and does not follow later changes to the
      // parameter.
      this.DataType = this.Parent.DataType;
    }

    /// <summary>
    /// Handles the $ overrides and also the numeric values
    /// </summary>
    /// <param name="s"></param>
    /// <param name="hex"></param>
    /// <returns></returns>
    protected string GetFinalValueString(string s, out bool hex)
    {
      bool special;
      string str = GetValueString(s, out hex, out special);
      if (special)
        return this.GetValueOverride(str, out hex);

      return str;
    }

    protected static string GetValueString(string s, out bool hex, out bool special)
    {
      // A "$" prefix marks an override. It is returned untouched with special set, and the caller
      // has to resolve it.
      if (s.StartsWith("$"))
      {
        hex = false;
        special = true;
        return s;
      }

      special = false;
      return DataTypeHelper.GetValueString(s, out hex);
    }

    /// <summary>
    /// hex defaults to true; the device name and $(order) overrides return their text with hex
    /// set to false.
    /// </summary>
    protected string GetValueOverride(string s, out bool hex)
    {
      hex = true;

      // first lets see if this is a string property
      if (s.ToLowerInvariant().StartsWith("$(devicename)"))
      {
        hex = false;

        // find the device object this parameter belongs to
        var device = Parent.BaseParameter.GetAssociatedDeviceObject;
        // A device that does not allow direct communication is resolved through its parent object
        // to find the owning device.
        if(!device.AllowsDirectCommunication)
        {
          // if the device doesn't allow direct access
          // then it is a deviceview, get the device containing
          // this view

          device = SystemInstances.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle,
            device.MetaObject.ParentObjectGuid).Object as IDeviceObject;
        }        

        // If the cast to IDeviceObject fails, the associated device's own name is used instead.
        if(device != null)
        // and return its name
        return device.MetaObject.Name;

        // if for some reason we couldn't find the device we
        // resolve to the device the parameter is associated with
        return this.Parent.BaseParameter.GetAssociatedDeviceObject.MetaObject.Name;
      }

      // device order
      if (s.ToLowerInvariant().StartsWith("$(order)"))
      {
        hex = false;
        return this.Parent.Order.ToString();
      }

      // An unrecognised "$" override throws. Through GetValue, this becomes an ErrorValue.
      throw new InvalidOperationException("Unknown override " + s);
    }

    public virtual string AsString
    {
      get
      {
        return this.ToString();
      }

    }

    #region Implementation of INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
  }

  /// <summary>
  /// The placeholder returned when a parameter cannot be parsed. AsString shows the exception
  /// message.
  /// </summary>
  public class ErrorValue : ValueBase
  {
    public Exception Error { get; private set; }

    public ErrorValue(IStartupParameter parameter, Exception exception) : base(parameter)
    {
      this.Error = exception;
    }

    public override string AsString
    {
      get
      {
        return this.Error.Message;
      }
    }
  }

  /// <summary>
  /// Displays as an empty string.
  /// </summary>
  public class NoValue : ValueBase
  {
    public NoValue(IStartupParameter parameter) : base(parameter)
    {
    }

    public override string AsString
    {
      get
      {
        return string.Empty;
      }
    }
  }

}
