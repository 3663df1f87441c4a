using System;
using FenveZa.Devices.Editors.Models;

namespace FenveZa.Devices.Editors
{
  /// <summary>
  /// Polls the online state of one gateway without blocking, leaving at least a second between one
  /// finished check and the next.
  /// </summary>
  class GatewayUpdateItem
  {
    private GatewayNetworkNode _gatewayNode;
    private long _nTimestamp;

    private IAsyncResult _asyncResult;

    public GatewayUpdateItem(GatewayNetworkNode gatewayNode)
    {
      if (gatewayNode == null)
      {
        throw new ArgumentNullException("gatewayNode");
      }

      _gatewayNode = gatewayNode;
    }

    public void UpdateOnlineState()
    {
      // With no pending request, a new one starts only when the last finish is more than
      // 10,000,000 ticks (one second) old.
      if (_asyncResult == null)
      {
        // take a break
        long diff = DateTime.Now.Ticks - _nTimestamp;
        if (diff > 10000000)
        {
          _asyncResult = _gatewayNode.BeginUpdateOnlineState(null, null);
          // A node that starts no check (its ping interval has not passed, or pinging is off)
          // keeps its last state, and the timestamp restarts the one second wait before the next try.
          if (_asyncResult == null)
          {
            _nTimestamp = DateTime.Now.Ticks;
          }
        }
      }
      else if (_asyncResult.IsCompleted)
      {
        // Ends the request only after it has finished, so this call does not block the caller.
        _gatewayNode.OnlineState = _gatewayNode.EndUpdateOnlineState(_asyncResult);
        _asyncResult = null;

        _nTimestamp = DateTime.Now.Ticks;
      }
    }

    /// <summary>
    /// Ends a request still pending, waiting for it if need be; with none pending this does
    /// nothing.
    /// </summary>
    public void EndPendingUpdate()
    {
      if (_asyncResult != null)
      {
        _gatewayNode.EndUpdateOnlineState(_asyncResult);
        _asyncResult = null;
      }
    }
  }
}
