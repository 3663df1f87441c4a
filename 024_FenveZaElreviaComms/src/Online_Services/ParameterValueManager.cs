/*
 * Reads and writes single device parameters, sends tunnel frames, and keeps a set of watched
 * parameters. All of this uses the protocol and address given to Initialise, which must come first
 * or the calls throw. Each read, write or tunnel call creates its own polling comms user, waits
 * for the answer, and then stops and disposes that user in a finally block. Watched parameters
 * share one data loop, created on the first add. The loop's updates set IsConnected and are passed
 * on through MonitoredValueChanged, and Dispose unhooks and releases the loop.
 */
using System;
using _3S.ElreVia.Core.Components;
using FenveZa.Common;
using FenveZa.CommsServer;
using FenveZa.CommsServer.Protocols;

namespace FenveZa.ElreVia.Comms.Online_Services
{
  [TypeGuid("{80A1F274-66C0-4921-A1B1-968B42783885}")]
  public class ParameterValueManager : IParameterValueManager
  {
    private Protocol _protocol;
    private CommsAddress _address;
    private DataLoopUser _loop;

    #region IParameterValueManager Members

    public void Dispose()
    {
      if (_loop != null)
      {
        _loop.ParameterValueUpdated -= OnLoopParameterUpdated;
        _loop.Dispose();
        _loop = null;
      }
    }

    /// <summary>
    /// Set only by Initialise and never cleared, not even by Dispose.
    /// </summary>
    public bool IsInitialised
    {
      get;
      private set;
    }

    /// <summary>
    /// Reflects the Ok flag of the latest loop update. It is false until an update arrives, and
    /// one-off reads and writes never set it.
    /// </summary>
    public bool IsConnected
    {
      get;
      private set;
    }

    /// <summary>
    /// Calling again replaces the stored values, while an existing loop keeps the protocol it
    /// started with.
    /// </summary>
    public bool Initialise(Protocol protocol, CommsAddress address)
    {
      if (protocol == null)
      {
        throw new ArgumentNullException("protocol");
      }
      if (address == null)
      {
        throw new ArgumentNullException("address");
      }
      _protocol = protocol;
      _address = address;
      IsInitialised = true;
      return IsInitialised;
    }

    /// <summary>
    /// For example, no slot, or slot 0 with address option 0, gives a menu-and-parameter request.
    /// Slot 0 with option 3, or slot 2 with any option, keeps the slot form.
    /// </summary>
    private bool DisableSlotSpecificAddressing(int? slot)
    {
      return !slot.HasValue || (slot.Value == 0 && _address.OptionAddressAsInteger == 0);
    }

    public ParameterWithType ReadValue(int menu, int parameter)
    {
      return ReadValueInternal(null, menu, parameter);
    }

    public ParameterWithType ReadValue(int slot, int menu, int parameter)
    {
      return ReadValueInternal(slot, menu, parameter);
    }

    private ParameterWithType ReadValueInternal(int? slot, int menu, int parameter)
    {
      if (!IsInitialised)
      {
        throw new ParameterManagerNotInitialisedException();
      }
      var prm = CommsHelper.NewPollingCommsUser(_protocol, 0, 0);
      if (prm == null)
      {
        return null;
      }
      try
      {
        var req = DisableSlotSpecificAddressing(slot)
                    ? new ECMPReadWithTypeRequest(menu, parameter)
                    : new ECMPReadWithTypeRequest(slot.Value, menu, parameter);

        prm.ReadWithType(_address, req);
        object ret;
        // A failed status, a response of another type, or an empty value list all fall through to
        // null.
        if (CommsHelper.WaitForResponse(prm, out ret) == T_RESPONSE_STATUS.RESPONSE_STATUS_OK)
        {
          var read = ret as ECMPReadWithTypeResponse;
          if (read != null && read.ParameterValues.Count > 0)
          {
            return read.ParameterValues[0];
          }
        }
      }
      finally
      {
        prm.Stop();
        prm.Dispose();
      }
      return null;
    }

    public T_PARAMETER_ACCESS_STATUS WriteValue(int menu, int parameter, ParameterWithType value)
    {
      return WriteValueInternal(null, menu, parameter, value);
    }

    public T_PARAMETER_ACCESS_STATUS WriteValue(int slot, int menu, int parameter, ParameterWithType value)
    {
      return WriteValueInternal(slot, menu, parameter, value);
    }

    private T_PARAMETER_ACCESS_STATUS WriteValueInternal(int? slot, int menu, int parameter, ParameterWithType value)
    {
      if (!IsInitialised)
      {
        throw new ParameterManagerNotInitialisedException();
      }
      var prm = CommsHelper.NewPollingCommsUser(_protocol, 0, 0);
      if (prm == null)
      {
        return T_PARAMETER_ACCESS_STATUS.NOT_OK;
      }
      try
      {
        var req = new ECMPWriteRequest();

        // Only one parameter is sent, so only the first access status matters; the value's decimal
        // places travel with it.
        req.Parameters.Add(new ParameterIDAndValueAndDPs(
                             DisableSlotSpecificAddressing(slot) ? new ParameterID(menu, parameter) : new ParameterID(slot.Value, menu, parameter),
                             value.ValueAndStatus.Value,
                             value.DecimalPlaces));

        prm.Write(_address, req);
        object ret;
        if (CommsHelper.WaitForResponse(prm, out ret) == T_RESPONSE_STATUS.RESPONSE_STATUS_OK)
        {
          var write = ret as ECMPWriteResponse;

          if (write != null && write.ParameterAccessStatuses.Count > 0)
          {
            return write.ParameterAccessStatuses[0];
          }
        }
      }
      finally
      {
        prm.Stop();
        prm.Dispose();
      }
      // Also returned when no polling user could be made or when the answer was missing or empty.
      return T_PARAMETER_ACCESS_STATUS.NOT_OK;
    }

    public void AddParameterValueMonitor(int menu, int parameter, bool isDrive)
    {
      if (!IsInitialised)
      {
        throw new ParameterManagerNotInitialisedException();
      }
      // Created on the first add and kept until Dispose, so all watched parameters share one loop
      // and one event.
      if (_loop == null)
      {
        _loop = new DataLoopUser();
        _loop.ParameterValueUpdated += OnLoopParameterUpdated;
        _loop.Go(_protocol);
      }

      var slot = 0;
      var addressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAM_ADDR_SLOT_ID;
      // Drive parameters use slot 0 with slot addressing. Any other parameter uses this address's
      // option number with relative-option addressing; for example, option 2 gives slot 2.
      if (!isDrive)
      {
        slot = _address.OptionAddressAsInteger;
        addressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAM_ADDR_RELATIVE_OPTION_SLOT_ID;
      }
      _loop.AddParameter(_address, new ParameterID(slot, menu, parameter, addressingScheme));
    }

    public void AddParameterValueMonitor(int slot, int menu, int parameter, bool isDrive)
    {
      if (!IsInitialised)
      {
        throw new ParameterManagerNotInitialisedException();
      }
      if (_loop == null)
      {
        _loop = new DataLoopUser();
        _loop.ParameterValueUpdated += OnLoopParameterUpdated;
        _loop.Go(_protocol);
      }

      // The caller's slot is used as given; only the scheme depends on isDrive.
      var addressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAM_ADDR_SLOT_ID;

      if (!isDrive)
      {
        addressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAM_ADDR_RELATIVE_OPTION_SLOT_ID;
      }
      _loop.AddParameter(_address, new ParameterID(slot, menu, parameter, addressingScheme));
    }

    public void RemoveParameterValueMonitor(int menu, int parameter)
    {
      if (!IsInitialised)
      {
        throw new ParameterManagerNotInitialisedException();
      }
      if (_loop != null)
      {
        // Identified by menu and parameter alone, with no slot or scheme. Nothing happens if no
        // loop exists yet.
        _loop.RemoveParameter(_address, new ParameterID(menu, parameter));
      }
    }

    public TunnelFrameResponse SendTunnelFrame(TunnelFrameRequest tunnelRequest)
    {
      if (!IsInitialised)
      {
        throw new ParameterManagerNotInitialisedException();
      }
      var prm = CommsHelper.NewPollingCommsUser(_protocol, 0, 0);
      if (prm == null)
      {
        return null;
      }
      try
      {
        prm.TunnelFrame(_address, tunnelRequest);
        object ret;
        // Returns the response only for an OK status and a TunnelFrameResponse; otherwise returns
        // null.
        if (CommsHelper.WaitForResponse(prm, out ret) == T_RESPONSE_STATUS.RESPONSE_STATUS_OK)
        {
          return ret as TunnelFrameResponse;
        }
      }
      finally
      {
        prm.Stop();
        prm.Dispose();
      }
      return null;
    }

    public event MonitoredValueChangeEventHandler MonitoredValueChanged;

    #endregion

    private void OnLoopParameterUpdated(object sender, ParameterUpdatedEventArgs e)
    {
      // Set before the event is raised, so handlers reading IsConnected see the value they are
      // passed.
      IsConnected = e.Ok;
      if (MonitoredValueChanged != null)
      {
        MonitoredValueChanged(IsConnected, e.Parameter);
      }
    }
  }
}
