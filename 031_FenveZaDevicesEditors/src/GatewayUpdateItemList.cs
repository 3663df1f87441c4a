/*
 * Keeps one GatewayUpdateItem per gateway node in a hashtable keyed by the node, so each node's
 * pending request and timestamp last across polls. UpdateOnlineState creates the item on first use
 * and advances it one step. Remove ends any pending request, resets the node to DontKnow and drops
 * the item.
 */
using System;
using System.Collections;
using FenveZa.Devices.Editors.Models;

namespace FenveZa.Devices.Editors
{
  class GatewayUpdateItemList
  {
    private Hashtable _table = new Hashtable();

    public void UpdateOnlineState(GatewayNetworkNode gatewayNode)
    {
      if (gatewayNode == null)
      {
        throw new ArgumentNullException("gatewayNode");
      }

      GatewayUpdateItem item;

      if (_table.ContainsKey(gatewayNode) == false)
      {
        item = new GatewayUpdateItem(gatewayNode);
        _table[gatewayNode] = item;
      }
      else
      {
        item = (GatewayUpdateItem)_table[gatewayNode];
      }

      item.UpdateOnlineState();
    }

    public void Remove(GatewayNetworkNode gatewayNode)
    {
      if (gatewayNode == null)
      {
        throw new ArgumentNullException("gatewayNode");
      }

      if (_table.ContainsKey(gatewayNode))
      {
        // A ping still pending is ended first, so its connection is closed and the node can ping
        // again.
        ((GatewayUpdateItem)_table[gatewayNode]).EndPendingUpdate();

        // The state is reset because polling of this node stops here.
        gatewayNode.OnlineState = OnlineState.DontKnow;
        _table.Remove(gatewayNode);
      }
    }
  }
}
