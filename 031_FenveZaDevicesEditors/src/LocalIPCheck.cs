using System;
using System.Net;

namespace FenveZa.Devices.Editors
{
  /// <summary>
  /// Provides an instance of this class to check for local or remote IPs
  /// </summary>
  public class LocalIPCheck
  {
    private IPAddress[] _localIPs = null;

    /// <summary>
    /// Check whether a provided IP address is local or remote.
    /// Tests whether stHostName is in the list of IP address entries
    /// for the local host  (stHostName) or is a loop back address.
    /// IPv6 addresses are not supported.
    /// </summary>
    public bool CheckLocalIP(string stIpAddress)
    {
      // A literal address is checked directly; anything else is treated as a host name and
      // resolved through DNS, which may throw for an unknown name.
      IPAddress checkAddr;

      if (IPAddress.TryParse(stIpAddress, out checkAddr))
      {
        // Loopback addresses count as local even though they are not in the host's address list.
        return CheckLocalIP(checkAddr) || IPAddress.IsLoopback(checkAddr);
      }

      // A host name is provided as IP address parameter
      foreach (IPAddress nextIp in Dns.GetHostAddresses(stIpAddress))
      {
        if (CheckLocalIP(nextIp) || IPAddress.IsLoopback(nextIp))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Check whether a provided IP address is local or remote.
    /// Tests whether stHostName is in the list of IP address entries
    /// for the local host  (stHostName). Only IPv4 ips are supported.
    /// </summary>
    public bool CheckLocalIP(IPAddress ipAddress)
    {
      // The host's addresses are resolved once, on first use, and cached for the life of this
      // instance; later changes to the host's addresses are not seen.
      if(_localIPs == null)
      {
        string stHostName = Dns.GetHostName();
        _localIPs = Dns.GetHostAddresses(stHostName);
      }

      return Array.Exists(_localIPs, nextLocalIp => nextLocalIp.Equals(ipAddress));
    }
  }
}
