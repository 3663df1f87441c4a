/*
 * Stores the protocol and address of one device and hands out objects that talk to it: parameter
 * value managers and application monitors. It also makes one-off requests for version information,
 * file deletion and a worst-case reset. "Connected" means only that both values are stored,
 * because Connect opens no link. Each request creates its own comms user.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using FenveZa.Elrevia.Comms;
using FenveZa.Comms.DupMessages;
using FenveZa.CommsServer;
using FenveZa.CommsServer.Protocols;
using FenveZa.MachineControlStudio.NetworkScanner;

namespace FenveZa.ElreVia.Comms.Online_Services
{
  [TypeGuid("{9D016474-228D-4B05-880B-BAEC772BA417}")]
  internal class NgaOnlineService : INgaOnlineService
  {
    private Protocol _protocol;
    private CommsAddress _address;
    private const int TimeoutMilliseconds = 10000;

    /// <summary>
    /// True once Connect has stored both values; it says nothing about whether the device answers.
    /// </summary>
    public bool IsConnected
    {
      get { return _protocol != null && _address != null; }
    }

    public IParameterValueManager GetParameterValueManager()
    {
      if (!IsConnected)
      {
        return null;
      }
      var pvm = new ParameterValueManager();
      pvm.Initialise(_protocol, _address);
      return pvm;
    }

    /// <summary>
    /// Each call returns a new monitor that shares this service's protocol and address.
    /// </summary>
    public INgaApplicationMonitor GetApplicationMonitor()
    {
      if (IsConnected)
      {
        return new NgaApplicationMonitor(_protocol, _address);
      }
      return null;
    }

    public bool IsConnectedToAddress(IDeviceAddress address)
    {
      if (address == null)
      {
        return false;
      }
      // Compares string forms, so two address objects with the same text count as the same device.
      return IsConnected && address.ToString() == _address.WholeAddressAsString;
    }

    /// <summary>
    /// Returns true at once when already bound to this address. Only a Gateway.DeviceAddress is
    /// accepted. Any other type, or any exception while creating the protocol or address, gives
    /// false instead of an exception.
    /// </summary>
    public bool Connect(IDeviceAddress deviceAddress)
    {
      if (deviceAddress == null)
      {
        throw new ArgumentNullException("deviceAddress");
      }
      if (IsConnectedToAddress(deviceAddress))
      {
        return true;
      }
      var result = true;
      try
      {
        var deviceAddressImpl = deviceAddress as Gateway.DeviceAddress;
        if (deviceAddressImpl == null)
        {
          throw new ApplicationException("None CT Device Address passed into NGA Service");
        }
        _protocol = deviceAddressImpl.CreateCommsProtocol();
        _address = deviceAddressImpl.CreateCommsAddress();
      }
      catch (Exception)
      {
        result = false;
      }
      return result;
    }

    public bool Disconnect()
    {
      _protocol = null;
      _address = null;
      return !IsConnected;
    }

    /// <summary>
    /// Returns true once the reset request is accepted for sending; it does not wait for the
    /// device's answer.
    /// </summary>
    public bool ResetApplicationResourceWorstCase()
    {
      if (!IsConnected)
      {
        return false;
      }
      var diag = new ECMPDiagnosticRequest(T_DIAGNOSTIC_MODE.DIAGNOSTIC_RESET,
                                           new List<T_DIAGNOSTIC_ATTRIBUTE>
                                             {
                                               T_DIAGNOSTIC_ATTRIBUTE.DIAGNOSTIC_ATTRIBUTE_BYTES_OF_MEMORY_TOO_LITTLE
                                             });
      var asyncUser = new ASynchronousCommsUser();
      var connectres = asyncUser.Go(_protocol);
      if ((connectres == T_STATUS.COMMS_STATUS_NO_ERROR))
      {
        if (asyncUser.GetDiagnostics(_address, diag) != T_STATUS.COMMS_STATUS_NO_ERROR)
        {
          return false;
        }
        return true;
      }
      return false;
    }

    public IDeviceVersion ReadTargetVersion()
    {
      using (var prm = CommsHelper.NewPollingCommsUser(_protocol, 0, 0))
      {
        prm.Identify(_address, new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.IDENTIFY_ATTRIBUTE_VERSION_INFORMATION));
        object ret;
        // No answer, a non-OK status, or a response of another type all lead to null.
        if (CommsHelper.WaitForResponse(prm, out ret) == T_RESPONSE_STATUS.RESPONSE_STATUS_OK)
        {
          var resp = ret as ECMPIdentifyResponse;
          if (resp != null)
          {
            return DeviceVersion.ParseVersionSummary(resp.AttributeData);
          }
        }
      }
      return null;
    }

    public bool DeleteFile(string fileName)
    {
      using (var prm = CommsHelper.NewPollingCommsUser(_protocol, 0, TimeoutMilliseconds))
      {
        // The name goes under a fixed folder; for example, "log.txt" becomes "/fs/uf/log.txt".
        var req = new FileDeleteMessageRequest
                        {
                          TargetFileName = @"/fs/uf/" + fileName
                        };
        prm.FileDelete(_address, req);
        object ret;
        if (CommsHelper.WaitForResponse(prm, out ret) == T_RESPONSE_STATUS.RESPONSE_STATUS_OK)
        {
          var delResp = ret as FileDeleteMessageResponse;
          // True only when the device reports that the delete succeeded.
          return delResp != null && delResp.Status == T_FILE_STATUS.FILE_STATUS_DELETE_FILE_SUCCESSFUL;
        }
      }
      return false;
    }

    /// <summary>
    /// Only clears the stored values; monitors and managers handed out earlier keep their own
    /// copies.
    /// </summary>
    public void Dispose()
    {
      if (IsConnected)
      {
        Disconnect();
      }
    }
  }
}
