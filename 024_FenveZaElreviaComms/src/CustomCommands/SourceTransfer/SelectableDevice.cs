/*
 * Wraps a project device for a selection list in the source-transfer UI. It snapshots the name,
 * GUID, project handle and a WPF icon at construction, and keeps the communication settings so
 * that the address is worked out on each read. Address and HasAddress share one routine: a device
 * counts as addressed only when a gateway GUID is set and its address parses as a real IP.
 * Unaddressed devices are shown in gray.
 */
namespace FenveZa.ElreVia.Comms.CustomCommands.SourceTransfer
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using _3S.ElreVia.Core.Objects;
  using _3S.ElreVia.DeviceObject;
  using System.Windows.Media.Imaging;
  using System.Windows.Media;
  using System.Windows.Interop;
  using System.Windows;

  /// <summary>
  /// This type encapsulates the device object with some easy-access properties, colouring and icons.
  /// </summary>
  public class SelectableDevice
  {
    /// <summary>
    /// Kept so that Address and HasAddress are worked out on each read rather than cached; it may
    /// be null.
    /// </summary>
    private ICommunicationSettings _commsSettings;
    
    public string DeviceName { get; }

    public Brush TextColor { get; }
    
    public BitmapSource DeviceIcon { get; }

    public Guid DeviceId { get; }

    public int ProjectHandle { get; }

    /// <summary>
    /// Yields either the usable address or a message explaining why there is none, so callers
    /// should check HasAddress before treating this as an address.
    /// </summary>
    public string Address 
    {
      get 
      {
        bool hasAddress;
        return GetAddressString(out hasAddress);
      }
    }

    public bool HasAddress 
    {
      get
      {
        bool hasAddress;
        GetAddressString(out hasAddress);
        return hasAddress;                
      }
    }

    public SelectableDevice(IDeviceObject projectDevice)
    {
      _commsSettings = projectDevice.CommunicationSettings;
      DeviceName = projectDevice.MetaObject.Name;      
      // Must come after _commsSettings is assigned, because HasAddress reads it.
      TextColor = HasAddress ? Brushes.Black : Brushes.Gray;
      DeviceId = projectDevice.MetaObject.ObjectGuid;
      ProjectHandle = projectDevice.MetaObject.ProjectHandle;
      // The device icon is disposed after its handle is copied into a BitmapSource.
      using (var icon = projectDevice.DeviceInfo.Icon)
      {
        DeviceIcon = Imaging.CreateBitmapSourceFromHIcon(
                    icon.Handle,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
      }
    }

    /// <summary>
    /// Sets hasAddress to true only when the settings exist, the gateway GUID is non-empty and the
    /// address parses as an IP other than 0.0.0.0. Otherwise it returns one of two explanatory
    /// messages.
    /// </summary>
    private string GetAddressString(out bool hasAddress)
    {
      var addressStr = string.Empty;

      if (_commsSettings != null)
      {
        var hasGatewayGuid = _commsSettings.Gateway != Guid.Empty;        
        string address = null;

        if (System.Net.IPAddress.TryParse(this.GetBaseAddress(_commsSettings.Address?.ToString()), out var ipAddress) && !ipAddress.Equals(System.Net.IPAddress.Any))
        {
          // The full unstripped address text is what gets returned, not the parsed IP.
          address = _commsSettings.Address?.ToString();
        }

        if (hasGatewayGuid && !string.IsNullOrWhiteSpace(address))
        {
          hasAddress = true;
          return address;
        }
        else 
        {        
          addressStr = "Device address and/or gateway not have not been set";
        }
      }
      else 
      {
        addressStr = "Device communication settings not configured or null";
      }

      hasAddress = false;
      return addressStr;
    }

    /// <summary>
    /// Strips the wrapping from an address string; null gives an empty string, which then fails IP
    /// parsing.
    /// </summary>
    private string GetBaseAddress(string deviceAddressStr)
    {
      if (deviceAddressStr == null)
      {
        return string.Empty;
      }

      string baseAddress = deviceAddressStr.TrimStart('(');
      int indexPoint = baseAddress.IndexOf(").");

      if (indexPoint >= 0)
      {
        baseAddress = baseAddress.Remove(indexPoint, baseAddress.Length - indexPoint);
      }
      else
      {
        baseAddress = baseAddress.TrimEnd(')');
      }

      return baseAddress;
    }     
  }
}
