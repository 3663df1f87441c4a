using System.Collections.Generic;
using System.Net;

namespace FenveZa.OfflineCyclicData.Addresses
{
    /// <summary>
    /// Classifies a multicast address by the pool it comes from. None means the address belongs to
    /// no pool.
    /// </summary>
    public enum MulticastAddressType
    {
        EasyMode = 0x00,
        Dynamic = 0x01,
        None = 0x02
    }

    /// <summary>
    /// Hands out and tracks multicast addresses from two separate pools, easy mode and dynamic. The
    /// dynamicAddress flag picks the pool on every call.
    /// </summary>
    public interface IMulticastAddressPool
    {
        /// <summary>
        /// Gets the pool.
        /// </summary>
        /// <value>
        /// The pool.
        /// </value>
        IEnumerable<IPAddress> Pool { get; }

        /// <summary>
        /// Gets the dynamic pool.
        /// </summary>
        /// <value>
        /// The dynamic pool.
        /// </value>
        IEnumerable<IPAddress> DynamicPool { get; }

        /// <summary>
        /// Gets the available addresses.
        /// </summary>
        /// <value>
        /// The available addresses.
        /// </value>
        IEnumerable<IPAddress> AvailableAddresses { get; }

        /// <summary>
        /// Gets the available dynamic addresses.
        /// </summary>
        /// <value>
        /// The available dynamic addresses.
        /// </value>
        IEnumerable<IPAddress> AvailableDynamicAddresses { get; }

        /// <summary>
        /// Gets the last used easy mode address.
        /// </summary>
        /// <value>
        /// The last used easy mode address.
        /// </value>
        IPAddress LastUsedEasyModeAddress { get; }

        /// <summary>
        /// Gets the next address.
        /// </summary>
        /// <param name="dynamicAddress">if set to <c>true</c> [dynamic address].</param>
        /// <returns>Multicastaddress</returns>
        IPAddress GetNextAddress(bool dynamicAddress = false);

        /// <summary>
        /// Uses the address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="dynamicAddress">if set to <c>true</c> [dynamic address].</param>
        /// <returns>SUCCESS | FAILED</returns>
        bool UseAddress(IPAddress address, bool dynamicAddress = false);

        /// <summary>
        /// Releases the address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="dynamicAddress">if set to <c>true</c> [dynamic address].</param>
        /// <returns>SUCCESS | FAILED</returns>
        bool ReleaseAddress(IPAddress address, bool dynamicAddress = false);

        /// <summary>
        /// Determines whether [is multicast address] [the specified address].
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="dynamicAddress">if set to <c>true</c> [dynamic address].</param>
        /// <returns>
        ///   <c>true</c> if [is multicast address] [the specified address]; otherwise, <c>false</c>.
        /// </returns>
        bool IsMulticastAddress(IPAddress address, bool dynamicAddress = false);

        /// <summary>
        /// Gets the type of the multicast address.
        /// </summary>
        /// <param name="address">The address.</param>
        MulticastAddressType GetMulticastAddressType(IPAddress address);
    }
}
